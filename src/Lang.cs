/*
 * Looks up translated strings by label in a JSON resource for the current language suffix, and
 * fills Text components with them. The suffix starts at "tr" and changes only through setSuffix,
 * which also saves it in scrambled player prefs. nextLanguage steps through a fixed ring of
 * suffixes.
 */
using UnityEngine;
using UnityEngine.UI;

//---------------------------------------
//
//               LANGUAGE
//
//---------------------------------------
public class Lang  {

    static public string suffix = "tr";

    static private JSONObject langJson = null;

    //set language suffix
    static public void setSuffix(string _suffix) {
        suffix = _suffix;
        SecuredPlayerPrefs.SetString("langSuffix",suffix);
    }

    //next language
    static public void nextLanguage() {
        // The ring runs en, tr, it, de, fr, es, br, ru, then back to en; a suffix outside the ring
        // matches no branch and stays unchanged.
        if(suffix == "en") {
            setSuffix("tr");
        } else if(suffix == "tr") {
            setSuffix("it");
        } else if(suffix == "it") {
            setSuffix("de");
        } else if(suffix == "de") {
            setSuffix("fr");
        } else if(suffix == "fr") {
            setSuffix("es");
        } else if(suffix == "es") {
            setSuffix("br");
        } else if(suffix == "br") {
            setSuffix("ru");
        } else if(suffix == "ru") {
            setSuffix("en");
        }
    }

    //get locale string
    static public string getText(string _label,object arg0=null,object arg1=null) {
        // The JSON is parsed on the first lookup only and kept for all later calls.
        if(langJson == null) {
            TextAsset textAsset = (TextAsset)Resources.Load("lang", typeof(TextAsset));
            langJson = JSONObject.Create(textAsset.text);
        }

        if(langJson.GetField(_label) != null) {
            // arg1 is used only when arg0 is non-null; with arg0 5 and an entry "Score {0}", the
            // result is "Score 5".
            if(arg0 != null) {
                if(arg1 != null) {
                    return string.Format(langJson.GetField(_label).GetField(suffix).str,arg0,arg1).Replace("/n","\n");
                } else {
                    return string.Format(langJson.GetField(_label).GetField(suffix).str,arg0).Replace("/n","\n");
                }
            } else {
                return langJson.GetField(_label).GetField(suffix).str.Replace("/n","\n");
            }
        } else {
            // An unknown label gives an empty string, which executeHierarchy treats as having no
            // translation.
            return string.Empty;
        }
    }

    //execute scene text language
    static public void executeHierarchy(Transform _sender,bool _goToRoot = true) {
        // Inactive objects are included. Each Text's GameObject name serves as its label, so only
        // Texts named like a JSON key are rewritten.
        Text[] list = _goToRoot
            ? _sender.root.gameObject.GetComponentsInChildren<Text>(true)
            : _sender.gameObject.GetComponentsInChildren<Text>(true);

        for(int i = 0; i < list.Length; i++) {
            string langString = getText(list[i].name);

            if(langString != string.Empty) {
                list[i].text = langString.Replace("/n","\n");
            }
        }
    }

}
