/*
 * Holds a power type, an object reference and a body sprite for one mine.
 */
using UnityEngine;
using static GlobalDefination;

public class MineSelection : MonoBehaviour 
{
    public PowerType m_powerType { get; set;}
    public GameObject m_myReference{ get; set;}
	public tk2dBaseSprite m_bodySprite;
}
