/*
 * Each frame, shows this widget and enables its collider only while the current language is
 * English; otherwise it hides both.
 */
using UnityEngine;

public class HideNonEnglish : MonoBehaviour
{
   private UIWidget mWidget;
   
   private void Awake()
   {
      mWidget = GetComponent<UIWidget>();
   }
   
   private void Update()
   {
      UIWidget widget = mWidget;
      bool isEnglish = LanguageDictionary.currentLanguage == "English";
      gameObject.GetComponent<Collider>().enabled = isEnglish;
      widget.enabled = isEnglish;
   }
}
