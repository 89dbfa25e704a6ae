/*
 * Pairs a localization key with an array of parameters, marked serializable so the pair can be
 * stored as data.
 */
using System;

[Serializable] public class LocalizedField
{
    public string m_LocalizationKey;
    public object[] m_Parameters;

    public LocalizedField(string localizationKey, params object[] parameters)
    {
        m_LocalizationKey = localizationKey;
        m_Parameters = parameters;
    }
}
