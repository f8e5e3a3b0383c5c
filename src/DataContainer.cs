/*
 * Holds three public dictionaries of levels, waves and formations keyed by string, each created
 * empty; Start and Update do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataContainer : MonoBehaviour
{
    public Dictionary<string, Level> levels = new Dictionary<string, Level>();
    public Dictionary<string, Wave> waves = new Dictionary<string, Wave>();
    public Dictionary<string, Formation> formations = new Dictionary<string, Formation>();
    private void Start()
    {
    }

    private void Update()
    {

    }
}
