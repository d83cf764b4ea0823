/*
 * Serializable base: subclasses return their options, each identified by an optionId string.
 */
using UnityEngine;

[System.Serializable]
public abstract class AbOptions
{
    public string defaultOption;
    public abstract AbOption[] GetOptions();
}

[System.Serializable]
public class AbOption
{
    public string optionId;
}
