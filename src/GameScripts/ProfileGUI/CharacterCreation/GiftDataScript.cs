/*
 * Fills one gift entry. It sets the name and shows a "+n" label for a positive spin or life count,
 * hiding a count of zero or less. It loads the profile picture by id into SetTex, then repositions
 * the table so hidden labels leave no gap.
 */
using UnityEngine;
using PE;

public class GiftDataScript : FriendDataScript
{
	int m_type = 0;
	public UILabel[] m_giftLabel;
	public UITable m_table;
	// Use this for initialization
	void Start () {
	
	}

    public void Init(string name, string id, int giro, int life)
    {
        if (m_nameLabel != null)
            m_nameLabel.text = name;
		if(giro>0){
			m_giftLabel[0].text = "+"+giro;
		}else{
			m_giftLabel[0].gameObject.SetActive(false);
		}
		if(life>0){
			m_giftLabel[1].text = "+"+life;
		}else{
			m_giftLabel[1].gameObject.SetActive(false);
		}
		SetProfileImage(id);

		m_table.Reposition();
    }
	
	void SetProfileImage(string id)
	{
        FacebookManager.instance.LoadPictureAPI(id, SetTex, null);
	}
}
