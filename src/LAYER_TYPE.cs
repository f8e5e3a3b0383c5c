/// <summary>
/// Where LayerManager shows a layer.
/// </summary>
public enum LAYER_TYPE
{
    BELOW_NAVIGATOR,
    POPUP
}
