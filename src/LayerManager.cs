using UnityEngine;

/// <summary>
/// Opens and removes the SingletonLayer screens of the current scene. Layers live under this
/// object: an existing one is reused, otherwise the prefab in Resources/Layers/&lt;type name&gt;/ is
/// instantiated, or a new object made for a type without a prefab.
/// </summary>
public class LayerManager : MonoBehaviour
{
    public static LayerManager instance;

    private MonoBehaviour curLayerBelowNavigator;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The scene's manager, made when the scene has none.
    /// </summary>
    public static LayerManager Get()
    {
        if (instance == null)
        {
            new GameObject("LayerManager").AddComponent<LayerManager>();
        }
        return instance;
    }

    public static T CreateLayer<T>() where T : SingletonLayer<T>
    {
        if (SingletonLayer<T>.instance != null)
        {
            return SingletonLayer<T>.instance;
        }
        Transform root = Get().transform;
        // A layer placed in the scene but never activated has not run Awake yet.
        T layer = root.GetComponentInChildren<T>(true);
        if (layer == null)
        {
            GameObject[] prefabs = Resources.LoadAll<GameObject>("Layers/" + typeof(T).Name);
            if (prefabs.Length > 0)
            {
                layer = Instantiate(prefabs[0], root).GetComponent<T>();
            }
        }
        if (layer == null)
        {
            GameObject go = new GameObject(typeof(T).Name);
            go.transform.SetParent(root, false);
            layer = go.AddComponent<T>();
        }
        SingletonLayer<T>.instance = layer;
        return layer;
    }

    public void ShowLayer(MonoBehaviour layer, LAYER_TYPE type)
    {
        if (type == LAYER_TYPE.BELOW_NAVIGATOR)
        {
            if (curLayerBelowNavigator != null && curLayerBelowNavigator != layer)
            {
                curLayerBelowNavigator.gameObject.SetActive(false);
            }
            curLayerBelowNavigator = layer;
            layer.gameObject.SetActive(true);
            layer.transform.SetAsFirstSibling();
        }
        else
        {
            layer.gameObject.SetActive(true);
            layer.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Closes the layer of type T: it is destroyed, so the next CreateLayer opens a fresh one.
    /// </summary>
    public void RemoveLayer<T>() where T : SingletonLayer<T>
    {
        T layer = SingletonLayer<T>.instance;
        if (layer == null)
        {
            return;
        }
        SingletonLayer<T>.instance = null;
        if (curLayerBelowNavigator == layer)
        {
            curLayerBelowNavigator = null;
        }
        // Detached first: Destroy waits for the frame's end, and a CreateLayer before then must not find it.
        layer.transform.SetParent(null);
        Destroy(layer.gameObject);
    }
}
