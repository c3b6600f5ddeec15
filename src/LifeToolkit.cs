using System;
using UnityEngine;

/// <summary>
/// Shows "lives/max" and the time to the next life, over GameDataManager.PlayerGameLife.
/// GameSystem.LifeBank finds it by the tag "LifeUIToolkit". Below the cap one life comes back
/// every m_refillSeconds, counted from LastTimerRecord (DateTime.UtcNow.ToBinary() as text).
/// </summary>
public class LifeToolkit : MonoBehaviour
{
	public tk2dTextMesh m_lifeText;
	public tk2dTextMesh m_timerText;
	public float m_refillSeconds = 600f;

	void Start() {
		refresh();
	}

	void Update() {
		refresh();
	}

	/// <summary>
	/// Uses one life. A life used at the cap starts the refill timer. False when none is left.
	/// </summary>
	public bool CosumeIt() {
		refill();
		PlayerLifeData _life = GameDataManager.PlayerGameLife;
		if(_life.NumberOfLife <= 0) {
			return false;
		}
		if(_life.NumberOfLife >= _life.MaxNumberOfLife) {
			_life.LastTimerRecord = DateTime.UtcNow.ToBinary().ToString();
		}
		_life.NumberOfLife--;
		refresh();
		return true;
	}

	public void setLifeMax() {
		GameDataManager.PlayerGameLife.NumberOfLife = GameDataManager.PlayerGameLife.MaxNumberOfLife;
		refresh();
	}

	public void addVideoLife(int _amount) {
		GameDataManager.PlayerGameLife.NumberOfLife += _amount;
		refresh();
	}

	/// <summary>
	/// The same rule as GameSystem.upgradeLifeCap without this UI: only a cap of 5 goes to 10, with
	/// lives filled and the timer restarted.
	/// </summary>
	public void upgradeLifeMaxCap() {
		PlayerLifeData _life = GameDataManager.PlayerGameLife;
		if(_life.MaxNumberOfLife == 5) {
			_life.MaxNumberOfLife = 10;
			_life.NumberOfLife = 10;
			_life.LastTimerRecord = DateTime.UtcNow.ToBinary().ToString();
		}
		refresh();
	}

	// Adds the lives earned since LastTimerRecord and moves the record on by the time they used.
	// Returns the seconds left to the next life (0 at the cap).
	private double refill() {
		PlayerLifeData _life = GameDataManager.PlayerGameLife;
		if(_life.NumberOfLife >= _life.MaxNumberOfLife) {
			return 0;
		}
		DateTime _now = DateTime.UtcNow;
		long _binary;
		if(!long.TryParse(_life.LastTimerRecord, out _binary)) {
			// A save below the cap without a record starts its timer now.
			_binary = _now.ToBinary();
			_life.LastTimerRecord = _binary.ToString();
		}
		DateTime _record = DateTime.FromBinary(_binary);
		int _gained = (int)((_now - _record).TotalSeconds / m_refillSeconds);
		if(_gained > 0) {
			_life.NumberOfLife = Mathf.Min(_life.MaxNumberOfLife, _life.NumberOfLife + _gained);
			_record = _record.AddSeconds(_gained * (double)m_refillSeconds);
			_life.LastTimerRecord = _record.ToBinary().ToString();
			if(_life.NumberOfLife >= _life.MaxNumberOfLife) {
				return 0;
			}
		}
		return m_refillSeconds - (_now - _record).TotalSeconds;
	}

	private void refresh() {
		double _left = refill();
		PlayerLifeData _life = GameDataManager.PlayerGameLife;
		Util.Settk2dTextMesh(m_lifeText, _life.NumberOfLife + "/" + _life.MaxNumberOfLife);
		Util.Settk2dTextMesh(m_timerText, _left > 0 ? TimeSpan.FromSeconds(Math.Ceiling(_left)).ToString(@"mm\:ss") : string.Empty);
	}
}
