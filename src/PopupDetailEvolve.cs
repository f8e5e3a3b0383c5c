/*
 * Fills the ship evolve popup for one ship id. A ship with no ShipInfo is shown in unlock mode,
 * checked against the piece count for evolve 0, with a C to B rank change. An owned ship is shown
 * in evolve mode, checked against the piece count for its next evolve, with the max-evolve button
 * once max_evolve is reached. Both paths end in one layout step that uses canEvolve alone to
 * toggle the evolve button and the not-evolve group and to resize the content image.
 * Evolve_OnClick hands the action to the UIUpgradeController set through SetDelegate.
 */
using UnityEngine;
using UnityEngine.UI;
using static SoundIDs;

public class PopupDetailEvolve : MonoBehaviour {

    [SerializeField]
    GameObject g_notEvolve;
    [SerializeField]
    GameObject g_NotUnlock;
    [SerializeField]
    Text lb_tile_Evolve;
    [SerializeField]
    Text lb_CurPeice;
    [SerializeField]
    Text lb_From;
    [SerializeField]
    Text lb_To;
    [SerializeField]
    Text lb_btnEvolve;
    [SerializeField]
    Button btnEvolve;
    [SerializeField]
    Button btnMaxEvolve;

    [SerializeField]
    Image imgContent;

    [SerializeField]
    Image imgShip;

    [SerializeField]
    Image img_FromTo;
    [SerializeField]
    Sprite spFromTo1;
    [SerializeField]
    Sprite spFromTo2;

    UIUpgradeController mTarget;
    int idShip;
    /// <summary>
    /// Content heights for the two layouts; the taller one is used when evolving is not possible.
    /// </summary>
    const float HEIGHT_NOT_EVOLVE = 729.1f;
    const float HEIGHT_EVOLVE = 534.4f;
    public void SetDetailContent(int idShip) {
        ShipInfo shipInfo = GameData.Instance.dataKeeper.GetShipInfo(idShip);
        bool canEvolve = false;
        if(shipInfo == null) {
            lb_btnEvolve.text = "UNLOCK";
            // This write, and the g_notEvolve write in the owned branch, are overridden by the
            // final layout step.
            g_notEvolve.SetActive(false);
            lb_tile_Evolve.text = "NOT ENOUGHT REQUIREMENT";
            g_NotUnlock.SetActive(false);
            btnMaxEvolve.gameObject.SetActive(false);
            canEvolve = false;
            float pieceToEvolve = UIPlayerInfor.Instance.GetNumPieceToEvolve(0);
            float numPiece = UIPlayerInfor.Instance.GetShipPieceQuantity(idShip);
            lb_CurPeice.text = numPiece.ToString() + "/" + pieceToEvolve;
            img_FromTo.sprite = spFromTo1;
            lb_From.text = "C";
            lb_From.color = GetColorTxtRankShip(0);
            lb_To.text = "B";
            lb_To.color = GetColorTxtRankShip(1);
            // Unlock is allowed once the held pieces reach the evolve-0 requirement, e.g. 10
            // pieces against 10 needed gives canEvolve true.
            if (pieceToEvolve > numPiece) {
                canEvolve = false;
            }
            else {
                canEvolve = true;
            }
        }
        else {
            g_NotUnlock.SetActive(true);
            lb_btnEvolve.text = "EVOLVE";
            g_notEvolve.SetActive(true);
            lb_tile_Evolve.text = "EVOLVE";
            int numEvolve = shipInfo.evolve;
            float max_Evolve = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(idShip).max_evolve;
            // The requirement is for the next step, so a ship at evolve 1 is checked against the
            // cost of evolve 2.
            float pieceToEvolve = UIPlayerInfor.Instance.GetNumPieceToEvolve(numEvolve + 1);
            float numPiece = UIPlayerInfor.Instance.GetShipPieceQuantity(idShip);
            lb_CurPeice.text = numPiece.ToString() + "/" + pieceToEvolve;
            // At max the evolve button goes and the max button shows; canEvolve below is then
            // false whatever the piece count.
            if (numEvolve >= max_Evolve) {
                btnEvolve.gameObject.SetActive(false);
                btnMaxEvolve.gameObject.SetActive(true);
                g_NotUnlock.SetActive(false);
            }
            else {
                btnMaxEvolve.gameObject.SetActive(false);
            }

            // Only evolve 0 and 1 set the rank labels; other values keep whatever the labels last
            // showed.
            switch (numEvolve) {
                case 0:
                    img_FromTo.sprite = spFromTo1;
                    lb_From.text = "C";
                    lb_From.color = GetColorTxtRankShip(0);
                    lb_To.text = "B";
                    lb_To.color = GetColorTxtRankShip(1);
                    break;
                case 1:
                    img_FromTo.sprite = spFromTo2;
                    lb_From.text = "B";
                    lb_From.color = GetColorTxtRankShip(1);
                    lb_To.text = "A";
                    lb_To.color = GetColorTxtRankShip(2);
                    break;
            }
            if(numPiece < pieceToEvolve || numEvolve >= max_Evolve) {
                canEvolve = false;
            }
            else {
                canEvolve = true;
            }
        }
        imgShip.sprite = UIConfig.Instance.GetUpgradeConfig().GetSpritePreShow(idShip);

        // Example: evolve 1 of max 2 with 30 pieces against 50 needed gives canEvolve false, so
        // the not-evolve group shows and the content is 729.1 high.
        if (canEvolve == true) {
            g_notEvolve.SetActive(false);
            btnEvolve.gameObject.SetActive(true);
            imgContent.type = Image.Type.Sliced;
            RectTransform rectContent = imgContent.GetComponent<RectTransform>();
            rectContent.sizeDelta = new Vector2(rectContent.sizeDelta.x, HEIGHT_EVOLVE);
        }
        else {
            g_notEvolve.SetActive(true);
            btnEvolve.gameObject.SetActive(false);
            imgContent.type = Image.Type.Sliced;
            RectTransform rectContent = imgContent.GetComponent<RectTransform>();
            rectContent.sizeDelta = new Vector2(rectContent.sizeDelta.x, HEIGHT_NOT_EVOLVE);
        }
    }

    /// <summary>
    /// Indices 0, 1 and 2 match ranks C, B and A as used above; any other index gets the default
    /// colour.
    /// </summary>
    Color GetColorTxtRankShip(int numEvolve) {
        Color c = new Color();
        switch (numEvolve) {
            case 0:
                c = new Color(0.23f, 0.72f, 0.196f, 1f);
                break;
            case 1:
                c = new Color(0.23f, 0.72f, 1f, 1f);
                break;
            case 2:
                c = new Color(0.7f, 0.411f, 1f, 1f);
                break;
            default:
                c = new Color(0.38f, 0.17f, 0.72f, 1f);
                break;

        }
        return c;
    }

    public void SetDelegate(UIUpgradeController mtg) {
        mTarget = mtg;
    }


    public void Evolve_OnClick() {
        // The popup hides before DoEvolve runs; mTarget must have been set through SetDelegate
        // beforehand.
        gameObject.SetActive(false);
        mTarget.DoEvolve();
    }

    public void Close_OnClick() {
        gameObject.SetActive(false);
    }
}
