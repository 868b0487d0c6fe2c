using UnityEngine;

/// <summary>
/// A value kept within 0 and maxValue. maxValue follows the level for the player's stats.
/// OnLowValue and OnNormalValue are called in turn as the value falls under lowValue and climbs back.
/// </summary>
public class StatAbility : PassiveAbility
{
	public float maxValue = 100f;
	public float[] perLevelMaxValue;
	public float lowValue = 10f;

	[SerializeField]
	float value;
	bool low;

	public float Value
	{
		get { return value; }
		set
		{
			this.value = Mathf.Clamp(value, 0f, maxValue);

			if (!low && this.value < lowValue)
			{
				low = true;
				OnLowValue();
			}
			else if (low && this.value >= lowValue)
			{
				low = false;
				OnNormalValue();
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// Full from the moment it wakes, before OnEnable and Start read it.
		value = maxValue;
	}

	protected override void Start()
	{
		base.Start();

		UpdateLevel();
		UpdateToMaxValue();
	}

	public override void UpdateLevel()
	{
		base.UpdateLevel();

		// Levels past the table keep its last entry.
		if (playerAbility && perLevelMaxValue != null && perLevelMaxValue.Length > 0)
			maxValue = perLevelMaxValue[Mathf.Min(level, perLevelMaxValue.Length - 1)];
	}

	public void UpdateToMaxValue()
	{
		Value = maxValue;
	}

	protected virtual void OnLowValue()
	{
	}

	protected virtual void OnNormalValue()
	{
	}
}
