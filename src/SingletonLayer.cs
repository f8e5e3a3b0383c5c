using UnityEngine;

/// <summary>
/// Base of every screen and popup that LayerManager opens. The static instance is the live layer of
/// type T; it is set in Awake and cleared when LayerManager removes the layer.
/// </summary>
public class SingletonLayer<T> : MonoBehaviour where T : SingletonLayer<T>
{
    public static T instance;

    /// <summary>
    /// The live layer, opened through LayerManager when there is none.
    /// </summary>
    public static T GetInstance()
    {
        return LayerManager.CreateLayer<T>();
    }

    public virtual void Awake()
    {
        instance = (T)this;
    }

    public virtual void Update()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// Activates the layer (OnEnable runs) and orders it: a popup on top of everything, a tab below
    /// the navigator in place of the tab shown before.
    /// </summary>
    public void Show(LAYER_TYPE type = LAYER_TYPE.POPUP)
    {
        LayerManager.Get().ShowLayer(this, type);
    }
}
