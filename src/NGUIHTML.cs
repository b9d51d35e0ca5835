/*
 * A component holding a public html string; it has no behavior.
 */
using UnityEngine;

public class NGUIHTML : MonoBehaviour
{
	public string html;
}
