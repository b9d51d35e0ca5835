/*
 * Empty MonoBehaviour component whose public constructor does nothing at all.
 */
using UnityEngine;

public class UCCallbackMessage : MonoBehaviour {
    public UCCallbackMessage() {

	}
}
