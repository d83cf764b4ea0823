/*
 * Asset listing narrative sprites, indexed by NarrativeIcon value in NarrativeView.
 */
using UnityEngine;

[CreateAssetMenu]
public class NarrativeIcons : ScriptableObject
{
	public Sprite[] Sprites;
}
