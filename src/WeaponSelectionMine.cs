/*
 * Shows one mine's sprite for its power type, using the "_mono" variant when that power is locked
 * or has no level.
 */
using UnityEngine;
using static GlobalDefination;

public class WeaponSelectionMine : MonoBehaviour 
{
    public int m_index;
    public PowerType m_powerType;
    public GameObject m_myReference;
	public tk2dBaseSprite m_bodySprite;

    /// <summary>
    /// setPowerType runs before m_myReference is stored, so the sprite refreshes as soon as the
    /// type is known.
    /// </summary>
    public void init(int _index, PowerType _powerType, GameObject _reference)
    {
        m_index = _index;
        setPowerType(_powerType);
        m_myReference = _reference;
    }
	
	public void setPowerType(PowerType _type)
	{
		m_powerType = _type;
		updatePower();
	}

    public void updatePower()
    {
		string _spriteName = GameSystem.Instance.GetMineSpriteNameByPowerType(m_powerType);
		PowerLevel _level = GameSystem.Instance.CheckMineSpriteUnlock(m_powerType);
		
		// For example, a locked power whose sprite name is "mine_a" gets the sprite "mine_a_mono".
		if ((_level == PowerLevel.LOCKED) || (_level == PowerLevel.NONE))
		{
			_spriteName += "_mono";
		} 
		
		m_bodySprite.SetSprite(_spriteName);
    }
}
