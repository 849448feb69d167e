/*
 * Sets up a level-select screen where the pages are numbered 1 to 5 and each page covers twenty
 * consecutive global levels, so a button's global level is its position plus 20 × (page − 1).
 * LoadAllButton fills the buttons from a string array of progress entries. Each LevelN button
 * handler first calls CheckLevel, which compares the global level against GameManager.CurrLevel.
 * Only if that passes does it call SetStateAndLevel, which writes GameManager.CurrSelectLevel and
 * switches the game into Ready. The page is read from the static GameManager.CurrSelectState, so
 * it must be set before any button handler runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelect : MonoBehaviour {
	public LevelButton[] buttons;

	public GameManager gameManager;

	/// <summary>
	/// State 0 is treated as page 1. Any state outside 0–5 matches no case and leaves the buttons
	/// unchanged. For example, state 3 starts filling from levels[40].
	/// </summary>
	public void LoadAllButton (int state, string[] levels) {
		if(state == 0)
		{
			state = 1;
		}

		switch (state)
		{
			case 1:
			    SetButtonLevel(levels, 0);
			    break;
			case 2:
			    SetButtonLevel(levels, 20);
			    break;
			case 3:
			    SetButtonLevel(levels, 40);
			    break;
			case 4:
			    SetButtonLevel(levels, 60);
			    break;
			case 5:
			    SetButtonLevel(levels, 80);
			    break;
		}
	}

	/// <summary>
	/// Button i takes levels[countLevel + i]. Buttons whose index runs past the array are disabled.
	/// For example, with 45 entries on page 3, buttons 0–4 show levels[40..44] and the rest are
	/// disabled.
	/// </summary>
	void SetButtonLevel (string[] levels, int countLevel) {
		for (int i = 0; i < buttons.Length; i++)
		{
			if (countLevel <= levels.Length - 1)
			{
				// The entry is split on '-' and the second part is parsed as an int. An entry
				// without a '-' or with a non-numeric second part throws here.
				buttons[i].EnableLevel(int.Parse(levels[countLevel].Split('-')[1]));
			}
			else
			{
				buttons[i].DisableLevel();
			}

			countLevel++;
		}
	}

	/// <summary>
	/// Converts the page-relative number to a global one; for example, page 2 and button 5 gives
	/// 25. With a page outside 1–5 the selected level is left as it was, but the game still
	/// switches to Ready.
	/// </summary>
	void SetStateAndLevel(int level)
	{
		switch (GameManager.CurrSelectState)
		{
			case 1:
			    GameManager.CurrSelectLevel = level;
			    break;
			case 2:
			    GameManager.CurrSelectLevel = level + 20;
			    break;
			case 3:
			    GameManager.CurrSelectLevel = level + 40;
			    break;
			case 4:
			    GameManager.CurrSelectLevel = level + 60;
			    break;
			case 5:
			    GameManager.CurrSelectLevel = level + 80;
			    break;
		}
		gameManager.stateGame = GameManager.StateGame.Ready;
		gameManager.SwitchStateGame();
	}

	/// <summary>
	/// The click sound plays whether or not the level is unlocked. Returns true when the player's
	/// progress has reached the global level; for example, CurrLevel 23 on page 2 allows buttons
	/// 1–3 but not 4. A page outside 1–5 always returns false.
	/// </summary>
	bool CheckLevel(int level)
	{
		if (SoundManager.instance != null)
		{
			SoundManager.instance.PlaySingle(SoundManager.instance.click);
		}
		switch (GameManager.CurrSelectState)
		{
			case 1:
			    if (GameManager.CurrLevel >= level)
			    {
				    return true;
			    }
			    break;
			case 2:
			    if (GameManager.CurrLevel >= level + 20)
			    {
				    return true;
			    }
			    break;
			case 3:
			    if (GameManager.CurrLevel >= level + 40)
			    {
				    return true;
			    }
			    break;
			case 4:
			    if (GameManager.CurrLevel >= level + 60)
			    {
				    return true;
			    }
			    break;
			case 5:
			    if (GameManager.CurrLevel >= level + 80)
			    {
				    return true;
			    }
			    break;
		}
		return false;
	}

	/// <summary>
	/// There is one handler per button position, 1 to 20, and each passes its fixed position.
	/// </summary>
	public void Level1()
	{
		if (CheckLevel(1))
		SetStateAndLevel(1);
	}

	public void Level2()
	{
		if (CheckLevel(2))
		SetStateAndLevel(2);
	}

	public void Level3()
	{
		if (CheckLevel(3))
		SetStateAndLevel(3);
	}

	public void Level4()
	{
		if (CheckLevel(4))
		SetStateAndLevel(4);
	}

	public void Level5()
	{
		if (CheckLevel(5))
		SetStateAndLevel(5);
	}

	public void Level6()
	{
		if (CheckLevel(6))
		SetStateAndLevel(6);
	}

	public void Level7()
	{
		if (CheckLevel(7))
		SetStateAndLevel(7);
	}

	public void Level8()
	{
		if (CheckLevel(8))
		SetStateAndLevel(8);
	}

	public void Level9()
	{
		if (CheckLevel(9))
		SetStateAndLevel(9);
	}

	public void Level10()
	{
		if (CheckLevel(10))
		SetStateAndLevel(10);
	}

	public void Level11()
	{
		if (CheckLevel(11))
		SetStateAndLevel(11);
	}

	public void Level12()
	{
		if (CheckLevel(12))
		SetStateAndLevel(12);
	}

	public void Level13()
	{
		if (CheckLevel(13))
		SetStateAndLevel(13);
	}

	public void Level14()
	{
		if (CheckLevel(14))
		SetStateAndLevel(14);
	}

	public void Level15()
	{
		if (CheckLevel(15))
		SetStateAndLevel(15);
	}

	public void Level16()
	{
		if (CheckLevel(16))
		SetStateAndLevel(16);
	}

	public void Level17()
	{
		if (CheckLevel(17))
		SetStateAndLevel(17);
	}

	public void Level18()
	{
		if (CheckLevel(18))
		SetStateAndLevel(18);
	}

	public void Level19()
	{
		if (CheckLevel(19))
		SetStateAndLevel(19);
	}

	public void Level20()
	{
		if (CheckLevel(20))
		SetStateAndLevel(20);
	}
}
