/*
 * Fills the sibling Text once at Start with the string from the sibling LocalizationI2 component.
 */
namespace I2.Loc
{
    using UnityEngine;
    using UnityEngine.UI;
    public class LocalizationStaticI2 : MonoBehaviour
    {
        LocalizationI2 localizationI2;
        Text text;
        void Start()
        {
            localizationI2 = GetComponent<LocalizationI2>();
            text = GetComponent<Text>();
            text.text = localizationI2.ReturnLocalized();
        }
    }
}
