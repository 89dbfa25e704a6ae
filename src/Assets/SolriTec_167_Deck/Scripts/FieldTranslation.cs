using System;

[Serializable] public class LocalizedField
{
    public string m_LocalizationKey;
    public object[] m_Parameters;

    public LocalizedField(string localizationKey, object[] parameters = null)
    {
        m_LocalizationKey = localizationKey;
        m_Parameters = parameters;
    }
}
