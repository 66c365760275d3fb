/*
 * Forwards the gate's OK and Cancel clicks to the first GameManager found.
 */
using UnityEngine;

public class ParentalGate : MonoBehaviour {

    void Start () {
    }

    void Update() {
    }

    public void ClickOk() {
        FindObjectOfType<GameManager>().ClickParentalGateOK();
    }

    public void ClickCancel() {
        FindObjectOfType<GameManager>().ClickParentalGateCancel();
    }
}
