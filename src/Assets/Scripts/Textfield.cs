/*
 * Mirrors an InputField's text into a separate Text as it is typed, passing each change through
 * PersianMaker.ToPersian first.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(InputField))]
public class Textfield : MonoBehaviour {

	public Text TempText;
	
	public void OnType (string str) {
		TempText.text = PersianMaker.ToPersian(str);
	}

	void Start() {
		// Registered in code, so every edit, including clearing the field, calls OnType.
		GetComponent<InputField>().onValueChanged.AddListener(OnType);
	}
}
