/*
 * Collects typed characters into a buffer. When the whole buffer equals one of the codes, it sends
 * a message built from that code to m_Receiver, or to this object, then empties the buffer. The
 * buffer also empties after m_ClearDelay seconds with no key held. The handlers change currency,
 * saved state and level locks through GameStateManager and play a sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheatCodeHandler : MonoBehaviour
{
	
	/// <summary>
	/// When false, Update skips all input handling, so no code can match.
	/// </summary>
	bool mCheatsEnabled = true;
	public bool cheatsEnabled
	{
		get{return mCheatsEnabled;}
		set{mCheatsEnabled = value;}
	}
	
	
    /// <summary>
    /// Matching is against the whole buffer, so a stray key typed before a code blocks the match
    /// until the timeout clears the buffer.
    /// </summary>
    public List<string> m_Codes = new List<string> { "gimmeapples", "erasesave", "unlocklevels" };
    public float m_ClearDelay = 2.0f;

    public GameObject m_Receiver;

    string m_Keys = string.Empty;
    float m_LastKeyTime;
    
	#region Start & Update
    void Start()
    {
		DestroyImmediate(gameObject);
		
        m_LastKeyTime = Time.time;

        // Use lowercase for comparison performance.
        for (int i = 0; i < m_Codes.Count; i++)
		{
            m_Codes[i] = m_Codes[i].ToLower();
		}
    }
	
    void Update() {
		
		if(mCheatsEnabled)
		{
			// Time out if too much time passes between keys.
			if (Input.anyKey)
			{
				m_LastKeyTime = Time.time;
			}
			else if (Time.time - m_LastKeyTime > m_ClearDelay)
			{
				m_Keys = string.Empty;
			}
			
			// inputString holds only the characters typed this frame, so the buffer grows one
			// frame at a time.
			m_Keys += Input.inputString.ToLower();
			
			if (m_Codes.Contains(m_Keys))
			{
				// Builds "OnCheatCode".
				string message = "On" + char.ToUpper(m_Keys[0]) + m_Keys.Substring(1) + "Code";
	
				if (m_Receiver == null) {
					// DontRequireReceiver means a code with no matching method is ignored instead
					// of logging an error.
					SendMessage(message, SendMessageOptions.DontRequireReceiver);
				}
				else {
					m_Receiver.SendMessage(message, SendMessageOptions.DontRequireReceiver);
				}
	
				m_Keys = string.Empty;
			}
		} 
    }
    #endregion
	
	public delegate void CheatCodeDelegate();
	
	public void OnGimmeapplesCode()
	{
		// Do something for cheat code "gimme apples"
		GameStateManager.Instance.apples += 1000;
		GameStateManager.Instance.goldenApples += 100;
		AudioManager.Instance.playApple();
	}

	public void OnErasesaveCode()
	{
		// Do something for cheat code "erase save"
		GameStateManager.Instance.EraseState();
		AudioManager.Instance.playTNT();
	}

	public void OnUnlocklevelsCode()
	{
		// Do something for cheat code "unlock levels"
		GameStateManager gsm = GameStateManager.Instance;
		// Every Locked level in every pack of the current state becomes Unlocked; levels in any
		// other state keep it.
		foreach (MapPack mp in gsm.currentState.mapPacks){
			foreach (Level lvl in mp.levels){
				if (lvl.state == LevelState.Locked){
					lvl.state = LevelState.Unlocked;
				}
			}
		}
		AudioManager.Instance.playUpgradeFit();
	}
}
