/*
 * Drives one answer button in a question round. A tap reports its option to the match manager,
 * pauses the clock, advances to the next screen and recolours the button as right or wrong, while
 * other calls reveal the correct answer or reset the button.
 */
using UnityEngine;

public class AnswerButton : MonoBehaviour 
{
	public Color[] m_buttonColors;
	
	public InGameScript m_inGameScriptRef;
	
	public UILabel m_numberLabel;
	public UILabel m_answerLabel;
	
	public Color[] m_textColors;
	public UILabel m_askArea;
	
	public int m_optionIndex;
	public MatchManager m_matchManager;

	public UIPlaySoundList sound;

	public bool m_learnMode;
	
	public void VerifyAnswerButton()
	{
		// Taps are ignored while the UIButton is disabled or in learn mode; ResultMode reads
		// CorrectAnswer only after the option has been reported.
		if(GetComponent<UIButton>().isEnabled && !m_learnMode)
		{
			m_matchManager.VerifyOptionSelected(m_optionIndex);
			m_matchManager.PauseClock(true);
			m_inGameScriptRef.ShowNextGUI(true);
			ResultMode();
		}
	}

	private void ResultMode()
	{
		if(m_inGameScriptRef.CorrectAnswer)
		{
			// m_buttonColors is indexed 0 default, 1 right pick, 2 wrong pick, 3 revealed answer;
			// sounds 6 and 7 play for right and wrong.
			UpdateButtonColor(m_buttonColors[1]);
			sound.Play(6,false);
		}
		else
		{
			UpdateButtonColor(m_buttonColors[2]);
			sound.Play(7,false);
		}
		
		UpdateTextColor(m_numberLabel,m_textColors[2]);
		UpdateTextColor(m_answerLabel,m_textColors[2]);
	}

	public void CorrectMode()
	{
		UpdateButtonColor(m_buttonColors[3]);
		UpdateTextColor(m_numberLabel,m_textColors[2]);
		UpdateTextColor(m_answerLabel,m_textColors[2]);
	}
	
	public void DefaultMode()
	{
		UpdateButtonColor(m_buttonColors[0]);
		UpdateTextColor(m_numberLabel,m_textColors[0]);
		UpdateTextColor(m_answerLabel,m_textColors[1]);
		gameObject.GetComponent<UIButton>().enabled = true;
	}

	public void UpdateButtonColor(Color curColor)
	{
		UIButton button = GetComponent<UIButton>();
		// All three states get the same colour, so hovering and pressing show no change.
		button.defaultColor = curColor;
		button.hover = curColor;
		button.pressed = curColor;
		button.UpdateColor(true);
	}

	public void UpdateTextColor(UILabel curLabel,Color curColor)
	{
		curLabel.gradientTop = curColor;
		curLabel.gradientBottom = curColor;
		curLabel.effectColor = curColor;
		
		// A label that carries its own UIButton gets the same colour on its button states too,
		// with UpdateColor applying it at once.
		UIButton button = curLabel.GetComponent<UIButton>();
		if(button != null)
		{
			button.pressed = curColor;
			button.hover = curColor;
			button.defaultColor = curColor;
			button.UpdateColor(true);
		}
	}
}
