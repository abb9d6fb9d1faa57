/*
 * Unity component that holds a serialized localized string and returns it as text.
 */
using UnityEngine;

namespace I2.Loc
{
public class LocalizationI2 :MonoBehaviour
{
    
    public LocalizedString _MyLocalizedString;
    public void Start()
    {
    }

    public string ReturnLocalized()
    {       
        // Relies on an implicit conversion from LocalizedString to string.
        return _MyLocalizedString;
    }    
    
}
}
