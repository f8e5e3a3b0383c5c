/*
 * Boss variant that only relays Awake and Start and ignores trigger contact.
 */
using UnityEngine;

public class Cyclops : Boss {
    protected override void Awake() {
        base.Awake();
    }

    protected override void Start() {
        base.Start();
    }

    protected override void OnTriggerEnter2D(Collider2D collision) {
    }
}
