/*
 * Exposes the most recently awakened instance through a static property and holds a serialized
 * test panel reference.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TestController : MonoBehaviour
{
    static TestController instance;
    public static TestController Instance
    {
        get
        {
            return instance;
        }
    }

    [SerializeField]
    TestPanel testPanel;

    private void Awake()
    {
        instance = this;
    }
}
