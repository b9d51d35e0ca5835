/*
 * Empty MonoBehaviour component whose public constructor does nothing at all.
 */
using UnityEngine;

public class UCGameSdk : MonoBehaviour {
    public UCGameSdk() {

	}              
}
