/*
 * Ship entry in an upgrade list. It switches a looping "can evolve" animation on or off and moves
 * its sorting between highest and normal through sortUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemUpgrade : MonoBehaviour
{
	[SerializeField]
	private Animation aniCanEvolve;

	//set vs get
	private int _idShip;

	public int idShip
	{
		set
		{
			_idShip = value;
		}
		get
		{
			return _idShip;
		}
	}

	private SortingUI sortUI;

	public void SetCanEvolve ()
	{
		aniCanEvolve.gameObject.SetActive(true);
		aniCanEvolve.Play();
	}

    public void SetCanNotEvolve()
    {
		aniCanEvolve.gameObject.SetActive(false);
		aniCanEvolve.Stop();
	}

	public void SetHeightestLayer()
	{
		string name = gameObject.name;
		sortUI.SetHighestSorting ();
		
	}

	public void SetNormalLayer()
	{
        sortUI.SetNormal();
	}
}
