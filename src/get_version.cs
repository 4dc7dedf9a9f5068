/*
 * Shows the application version, prefixed with V, in a UI text on start.
 */
using UnityEngine;
using UnityEngine.UI;

public class get_version : MonoBehaviour {
public Text TXT;
void Start(){
	TXT.text = "V"+Application.version;
}
}
