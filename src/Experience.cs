/*
 * Tracks experience and level, both saved in PlayerPrefs and restored in Start. ApplyExperience
 * adds xp and saves it, and once the value reaches maxValue, NextLevel raises the level, shows the
 * shop button and level-up display, logs an event and resets experience to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class Experience : StatAbility
{
	[Header("Experience")]
	public Text levelText;
	AudioSource levelUpSound;

	protected override void Start()
	{
		base.Start();

		level = PlayerPrefs.GetInt("currentLevel", 0);

		UpdateMaxXp();

		Value = PlayerPrefs.GetInt("currentExp", 0);
	}

	public bool ApplyExperience(float xp)
	{
		Value += xp;
		PlayerPrefs.SetInt("currentExp", (int)Value);

		if (maxValue <= Value)
		{
			NextLevel();


			if (!playerAbility && levelUpSound != null)
			{
				levelUpSound.Play();
			}


			return true;
		}


		return false;
	}

	void NextLevel()
	{
		level++;

		UpdateMaxXp();

		LANRIDOR.GameManager.Instance.ButtonShop(true);
		GBNHZshow.Instance.Show("levelup");
		LANRIDORFlurry.Instance.pSetEventKeyVal("Reach XP Level 1", level.ToString());

		Value = 0f;
		PlayerPrefs.SetInt("currentExp", (int)Value);

		PlayerPrefs.SetInt("currentLevel", level);

		print("NEW LEVEL");
	}

	void UpdateMaxXp()
	{
		UpdateLevel();

		levelText.text = (level + 1) + " level";

		if(level > 8)
		{
			// Above level 8 the cap is raised by (level - 8) * 500, so level 10 adds 1000.
			maxValue += (level - 8) * 500;
		}
	}

	public void Regen(float regen)
	{
		ApplyExperience(regen);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}
}
