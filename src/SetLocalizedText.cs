/*
 * On Start, fills this object's tk2dTextMesh with the localized string for StringID and turns each
 * literal backslash-n into a line break. It then applies the chosen case. UPPER_FIRST lowercases
 * everything before ToTitleCase, because ToTitleCase leaves all-caps words unchanged.
 */
using UnityEngine;

public class SetLocalizedText : MonoBehaviour {

    public string StringID;
    public Letters letters = Letters.UPPER_FIRST;
	void Awake () {
   
	}
	void Start () {
        if(letters == Letters.UPPER_CASE)
        {
            GetComponent<tk2dTextMesh>().text = LocalizationManager.i.GetText(StringID).Replace("\\n", "\n").ToUpper();
        }
        else if(letters == Letters.LOWER_CASE)
        {
            GetComponent<tk2dTextMesh>().text = LocalizationManager.i.GetText(StringID).Replace("\\n", "\n").ToLower();
        }
        else if(letters == Letters.UPPER_FIRST)
        {
            GetComponent<tk2dTextMesh>().text = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(LocalizationManager.i.GetText(StringID).Replace("\\n", "\n").ToLower());
        }

    }
}
