/*
 * Runs one level from the object that also carries the MyGameCamera: it places the player, tracks
 * death, lives and the win or lose screen, and each frame swaps which player state sprite is
 * visible. Start hands the player to the camera, fills m_start_level if it is empty, hides drops
 * and then pauses every object by message, so Update does nothing until OnUnPauseGame arrives.
 * Each Update reads the flags of MyPlayerController (ShouldDo_*, Is_*), plays matching effects and
 * HUD actions, shows or hides objects in m_anims, m_animsR and m_animsH by distance, and ends with
 * SetPlayerState. Pause, unpause and parallax go to every GameObject by name through Unity
 * messaging, and the On* methods handle such messages. List entries are matched by the
 * MyStateData.m_state on each of them.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MyGameCamera))]
public class MyGameManager : MonoBehaviour
{
	// The player
	public GameObject m_player;

	// State related
	public List<GameObject> m_states;
	
	// Fx related
	public List<GameObject> m_fxs;

	// Anim related
	public List<GameObject> m_anims;
	/// <summary>
	/// Objects checked when a fire action finishes: an active one lying within 1 unit of an SLJ
	/// trigger is passed to MyPushAnimEnded, fired and hidden.
	/// </summary>
	public List<GameObject> m_animsR;
	/// <summary>
	/// Objects shown or hidden by nearness: a carry mode hides one, DRP or TRS brings one back, and
	/// HideDrops hides those sitting on DRP or TRS triggers.
	/// </summary>
	public List<GameObject> m_animsH;

	// Start Stuff related
	public List<Vector3> m_start_level;
	/// <summary>
	/// Start positions in m_start_level are indexed by m_level. These entries are y thresholds used
	/// on level 1 only: when the player drops below an entry's y, that entry goes out as
	/// OnSetParallax.
	/// </summary>
	public List<Vector3> m_start_parallax;
	/// <summary>
	/// Set once the parallax has been sent, so it is sent at most once between resets; ResetGame
	/// clears it.
	/// </summary>
	private bool m_done_set_parallax = false;

	// Camera limits-related
	public List<Vector3> m_camera_limits;
	/// <summary>
	/// Each m_camera_limits entry applies once the player's x passes its x: its y less 1.5 becomes
	/// this floor, its z plus 1.5 the ceiling, which only counts on level 2 in HEL mode. Both start
	/// at 0, so until an entry applies the player dies below y 0.
	/// </summary>
	private float m_player_die_y_min = 0f;
	private float m_player_die_y_max = 0f;

	private MyGameCamera m_camera;
	private MyPlayerController m_playerController;
	
	/// <summary>
	/// Set by OnWillDie so the death delay is scheduled only once; while it is set Update stops
	/// applying camera limits, so the floor set by DieNow stays.
	/// </summary>
	private bool m_will_die = false;
	/// <summary>
	/// True after a carry mode hid an m_animsH object; a later DRP can bring one back only while
	/// this is set.
	/// </summary>
	private bool m_picked_up;

	private int m_level = 0;
	/// <summary>
	/// ResetGame sets this back to -1 so the next SetPlayerState treats the current state as new,
	/// shows it again and replays its sound.
	/// </summary>
	private int m_curr_state = -1; //-1 = none, else real

	private bool m_game_paused = false;

	// Special: no end pushanim triggers
	private GameObject m_noEndTriggerANI;
	/// <summary>
	/// Trigger object and push anim of the latest no-end anim started from Update;
	/// ResetNoEndPushAnim resets that anim and reactivates the trigger after the anim's m_timeEnd.
	/// </summary>
	private MyPushAnim m_noEndPushAnim;
	
	// DRP/TRS eps
	private float m_DRP_eps = 3f;
	/// <summary>
	/// Half-widths of a square search box, in world units on both x and y: 3 for picking up,
	/// dropping and HideDrops, 7 when a TRS restores an object.
	/// </summary>
	private float m_TRS_eps = 7f;
	
	/// <summary>
	/// Anims waiting for StartHiddenAnim; each Enqueue in MyPushAnimEnded is paired with one
	/// delayed Invoke of StartHiddenAnim, which takes the oldest entry.
	/// </summary>
	private Queue<GameObject> m_ha_gos = new Queue<GameObject>();

	/// <summary>
	/// Handler reached by name; m_level selects the start position, the level 1 parallax, the level
	/// 2 HEL rules and the death sound and delay.
	/// </summary>
	void OnSetLevel(int p_level)
	{
		m_level = p_level;
	}

	/// <summary>
	/// This object receives it too when PauseGame messages every GameObject, and that is what stops
	/// Update. On level 2 the HEL sound is also stopped.
	/// </summary>
	void OnPauseGame()
	{
		m_game_paused = true;
		if (m_level == 2)
		{
			StopSoundState(MyScene.MyLayerState.HEL);
		}
	}

	void OnUnPauseGame()
	{
		m_game_paused = false;
	}

	/// <summary>
	/// Win or lose depends on whether the HUD still counts lives: with lives left the star count
	/// goes to the front end and the WIN screen shows, else LOS. Every object is paused either way.
	/// </summary>
	void OnEndGame()
	{
		if (m_camera.GetHud().IsAlive())
		{
			m_camera.GetFe().SetStar(m_camera.GetHud().GetStar());
			m_camera.GetFe().SetScreenState(MyScene.MyLayerState.WIN);
		} else 
		{
			m_camera.GetFe().SetScreenState(MyScene.MyLayerState.LOS);
		}
		PauseGame();
	}

	void OnRestartGame()
	{
		ResetGame(true);
	}
	
	void OnExitGame()
	{
		Application.Quit();
	}

	/// <summary>
	/// Sets the first AudioSource under the player to volume 1 or 0 according to the front end's
	/// music setting; playback itself continues.
	/// </summary>
	void OnMusicOn()
	{
		AudioSource auSrc = m_player.GetComponentInChildren<AudioSource>();
		if (auSrc != null)
		{
			if (m_camera.GetFe().GetMusicOn())
			{
				auSrc.volume = 1.0f;
			} else 
			{
				auSrc.volume = 0.0f;
			}
		}
	}

	/// <summary>
	/// The guard makes repeated calls harmless until ResetGame clears m_will_die. Levels 1 to 3
	/// play the second JMP sample and wait 0.7 s before DieNow, other levels wait 0.5 s.
	/// </summary>
	void OnWillDie()
	{
		if (!m_will_die)
		{
			m_will_die = true;
			if (m_level == 1 || m_level == 2 || m_level == 3)
			{
				PlaySoundState(MyScene.MyLayerState.JMP, 1);
				Invoke("DieNow", 0.7f);
			} else
			{
				Invoke("DieNow", 0.5f);
			}
		}
	}

	/// <summary>
	/// Raises the death floor to the player's current height, so Update calls Died as soon as the
	/// player sinks any lower.
	/// </summary>
	public void DieNow()
	{
		m_player_die_y_min = m_player.transform.position.y;
	}
	
	/// <summary>
	/// Takes one life; with lives left the level restarts from the restart point (start false),
	/// otherwise OnEndGame shows the lose screen and pauses.
	/// </summary>
	void Died(bool p_play_sound = false)
	{
		m_camera.GetHud().LessAlive();
		if (m_camera.GetHud().IsAlive()) 
		{
			if (p_play_sound) { PlaySoundState(MyScene.MyLayerState.JMP, 1); }
			ResetGame(false);
		} else 
		{
			OnEndGame();
		}
	}

	void PauseGame()
	{
		// SendMessage reaches only components on each object itself; the list already holds every
		// active object, children included.
		Object[] goArray = FindObjectsOfType(typeof(GameObject));
		foreach (GameObject goE in goArray)
			goE.SendMessage("OnPauseGame", SendMessageOptions.DontRequireReceiver);
	}

	void UnPauseGame()
	{
		Object[] goArray = FindObjectsOfType(typeof(GameObject));
		// Unlike PauseGame this broadcasts, so a handler on a child runs once for itself and once
		// for each ancestor in the list.
		foreach (GameObject goE in goArray)
			goE.BroadcastMessage("OnUnPauseGame", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Plays sample p_sampleNum of the first m_states entry whose MyStateData matches p_state; no
	/// match plays nothing. Every entry must carry a MyStateData.
	/// </summary>
	void PlaySoundState(MyScene.MyLayerState p_state, int p_sampleNum = 0)
	{
		for (int i = 0; i < m_states.Count; i++)
		{
			MyStateData st_i = m_states[i].GetComponent<MyStateData>();
			if (st_i.m_state == p_state)
			{
				PlaySound(m_states[i], p_sampleNum);
				break;
			}
		}
	}

	/// <summary>
	/// Samples are the AudioSources under go in GetComponentsInChildren order; Stop then Play
	/// restarts a sample already playing. An index past the end, such as 1 on an object with one
	/// source, only logs a warning.
	/// </summary>
	void PlaySound(GameObject go, int p_sampleNum = 0)
	{
		AudioSource[] audArray = go.GetComponentsInChildren<AudioSource>();
		if (audArray != null)
		{
			if (audArray.Length > p_sampleNum)
			{
				audArray[p_sampleNum].Stop();
				audArray[p_sampleNum].Play();
			} else
			{
				Debug.LogWarning("No Audio for "+go.name+" sample "+p_sampleNum);
			}
		}
	}
	
	/// <summary>
	/// Stops every AudioSource under the first m_states entry in the given state.
	/// </summary>
	void StopSoundState(MyScene.MyLayerState p_state)
	{
		for (int i = 0; i < m_states.Count; i++)
		{
			MyStateData st_i = m_states[i].GetComponent<MyStateData>();
			if (st_i.m_state == p_state)
			{
				StopSound(m_states[i]);
				break;
			}
		}
	}
	
	void StopSound(GameObject go)
	{
		AudioSource[] audArray = go.GetComponentsInChildren<AudioSource>();
		if (audArray != null)
		{
			foreach(AudioSource audE in audArray)
			{
				audE.Stop();
			}
		}
	}

	/// <summary>
	/// Unlike the sound lookups this does not stop at the first match: every m_fxs entry in p_state
	/// is restarted and shown. A trigger x of 0 or less, as with Vector2.zero, leaves the effect
	/// where it is; otherwise it moves to the trigger and keeps its own z.
	/// </summary>
	void PlayFx(Vector2 p_triggerPos, MyScene.MyLayerState p_state, bool p_play_audio = false)
	{
		if (m_fxs != null)
		{
			foreach (GameObject fxE in m_fxs)
			{
				MyStateData st_fxE = fxE.GetComponent<MyStateData>();
				if (st_fxE.m_state == p_state)
				{
					if (p_triggerPos.x > 0)
					{
						Vector3 v3 = Vector3.zero;
						v3.x = p_triggerPos.x;
						v3.y = p_triggerPos.y;
						v3.z = fxE.transform.position.z;
						fxE.transform.position = v3;
					}
					
					MyAnimatedTexture animTex = fxE.GetComponentInChildren<MyAnimatedTexture>();
					if (animTex != null)
					{
						animTex.Reset();
						animTex.enabled = true;
					} else
					{
						Debug.LogWarning("No AnimTexture for "+fxE.name);
					}
					
					MeshRenderer meshRend = fxE.GetComponentInChildren<MeshRenderer>();
					if (meshRend != null)
					{
						meshRend.enabled = true;
					} else
					{
						Debug.LogWarning("No MeshRenderer for "+fxE.name);
					}
					if (p_play_audio) { PlaySound(fxE); }
				}
			}
		}
	}
	
	/// <summary>
	/// Tests whether p_position lies in a box centred on the effect and sized to 80% of its local
	/// scale, edges included. Example: centre (10, 0) and scale (5, 2) give a 4 by 1.6 box, x from
	/// 8 to 12 and y from -0.8 to 0.8.
	/// </summary>
	bool IsAffected(GameObject p_closestEFF, Vector2 p_position)
	{
		bool result = false;
		
		float scale = 0.8f;
		float centerX = p_closestEFF.transform.position.x;
		float centerY = p_closestEFF.transform.position.y;
		float width = p_closestEFF.transform.localScale.x*scale;
		float height = p_closestEFF.transform.localScale.y*scale;
		
		float left   = centerX - width * 0.5f;
		float bottom = centerY - height * 0.5f;
		float right  = centerX + width * 0.5f;
		float top    = centerY + height * 0.5f;

		if(p_position.x >= left && p_position.x <= right &&
		   p_position.y >= bottom && p_position.y <= top)
			result = true;
		return result;
	}
	
	/// <summary>
	/// Runs by Invoke after the no-end anim's m_timeEnd: resets that anim with false and
	/// reactivates its trigger.
	/// </summary>
	void ResetNoEndPushAnim()
	{
		if (m_noEndPushAnim != null)
		{
			m_noEndPushAnim.Reset(false);
			if (!m_noEndTriggerANI.activeSelf)
			{
				m_noEndTriggerANI.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Clears the carried flag, then for each DRP or TRS trigger hides the first active m_animsH
	/// object whose x and y both lie within m_DRP_eps of it. ResetGame calls this right after
	/// ResetAnims has reactivated every m_animsH object.
	/// </summary>
	void HideDrops()
	{
		m_picked_up = false;
		if (m_playerController.m_triggers != null && m_animsH != null)
		{
			foreach (GameObject triggerE in m_playerController.m_triggers)
			{
				MyStateData st_triggerE = triggerE.GetComponent<MyStateData>();
				if ((st_triggerE.m_state == MyScene.MyLayerState.DRP) ||
				    (st_triggerE.m_state == MyScene.MyLayerState.TRS))
				{
					foreach(GameObject hoA in m_animsH)
					{
						if (hoA.activeSelf)
						{
							// A square test per axis, not a radius: an offset of 2.9 in both x and
							// y still counts.
							if (Mathf.Abs(triggerE.transform.position.x - hoA.transform.position.x) < m_DRP_eps)
							{
								if (Mathf.Abs(triggerE.transform.position.y - hoA.transform.position.y) < m_DRP_eps)
								{
									hoA.SetActive(false);
									break;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses this level's m_start_level entry, or the last entry when m_level is past the end; Start
	/// ensures at least one entry exists.
	/// </summary>
	void SetupStartPosition(bool start)
	{
		Vector3 newPos = Vector3.zero;

		if (m_level < m_start_level.Count)
		{
			newPos.x = m_start_level[m_level].x;
			newPos.y = m_start_level[m_level].y;
			newPos.z = m_start_level[m_level].z;
		} else
		{
			newPos.x = m_start_level[m_start_level.Count-1].x;
			newPos.y = m_start_level[m_start_level.Count-1].y;
			newPos.z = m_start_level[m_start_level.Count-1].z;
		}

		if (!start)
		{
			Vector2 restartPos = m_playerController.GetRestart();
			// The restart point replaces x and y only when its coordinate sum is positive, so (0,
			// 0) means none; z always comes from the level entry. Example: (12, 4) is used, while
			// (-5, 3) sums to -2 and is ignored.
			if ((restartPos.x+restartPos.y) > 0)
			{
				newPos.x = restartPos.x;
				newPos.y = restartPos.y;
			}
		}
		m_player.transform.position = newPos;
	}
	
	void ResetParallax()
	{
		Object[] goArray = FindObjectsOfType(typeof(GameObject));
		foreach (GameObject goE in goArray)
			goE.BroadcastMessage("OnResetParallax", SendMessageOptions.DontRequireReceiver);		
	}
	
	void SetParallax(Vector2 p_position)
	{
		Object[] goArray = FindObjectsOfType(typeof(GameObject));
		foreach (GameObject goE in goArray)
			goE.BroadcastMessage("OnSetParallax", p_position, SendMessageOptions.DontRequireReceiver);		
	}

	/// <summary>
	/// Shared by a full restart (start true) and a respawn after losing a life (start false).
	/// </summary>
	void ResetGame(bool start)
	{
		m_curr_state = -1;
		m_will_die = false;
		m_done_set_parallax = false;
		
		// The player is placed before the controller reset and before the camera jumps to its
		// target, the player transform given in Start.
		SetupStartPosition(start);
		m_playerController.Reset(start);
		
		// ResetAnims reactivates every m_animsH object and HideDrops then hides those on DRP or
		// TRS triggers, so this order decides which stay visible.
		ResetAnims();
		ResetFxs();
		HideDrops();

		m_camera.JumpToTarget();
		
		// Difficulty is copied from the front end on every reset, before the HUD itself is reset.
		m_camera.GetHud().SetDifficulty(m_camera.GetFe().GetDifficulty());
		m_camera.GetHud().Reset(start);
		// Parallax is reset only on a full restart, though m_done_set_parallax is cleared in both
		// cases.
		if (start) { ResetParallax(); }
	}

	/// <summary>
	/// Reactivates every anim in all three lists; m_anims and m_animsR entries also get their
	/// MyPushAnim reset with true and must carry one.
	/// </summary>
	void ResetAnims()
	{
		if (m_anims != null)
		{
			foreach (GameObject anim in m_anims)
			{
				if (!anim.activeSelf)
				{
					anim.SetActive(true);
				}
				MyPushAnim pushScr = anim.GetComponent<MyPushAnim>();
				pushScr.Reset(true);
			}
		}
		if (m_animsR != null)
		{
			foreach (GameObject animR in m_animsR)
			{
				if (!animR.activeSelf)
				{
					animR.SetActive(true);
				}
				MyPushAnim pushScrR = animR.GetComponent<MyPushAnim>();
				pushScrR.Reset(true);
			}
		}
		if (m_animsH != null)
		{
			foreach (GameObject animH in m_animsH)
			{
				if (!animH.activeSelf)
				{
					animH.SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Rewinds each effect's animated texture and disables the one-shot ones; their mesh renderers
	/// stay as they are.
	/// </summary>
	void ResetFxs()
	{
		if (m_fxs != null)
		{
			foreach (GameObject fxE in m_fxs)
			{
				MyAnimatedTexture animTex = fxE.GetComponentInChildren<MyAnimatedTexture>();
				if (animTex != null)
				{
					animTex.Reset();
					if (animTex.m_oneShot)
					{
						animTex.enabled = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs by Invoke 0.6 s after MyPushAnimEnded queued an anim: takes the oldest queued object,
	/// enables its MyPushAnim and shows its mesh.
	/// </summary>
	public void StartHiddenAnim()
	{
		GameObject ha_go = m_ha_gos.Dequeue();
		MyPushAnim pushAn = ha_go.GetComponent<MyPushAnim>();
		pushAn.enabled = true;
		MeshRenderer meshRend = ha_go.GetComponentInChildren<MeshRenderer>();
		if (meshRend != null)
		{
			meshRend.enabled = true;
		} else
		{
			Debug.LogWarning("No MeshRenderer for "+ha_go.name);
		}
	}

	/// <summary>
	/// Plays the SPL or SLJ effect where an active trigger of that kind lies near p_go: under 3
	/// units for SPL, under 4 for SLJ. On a match p_go and the trigger are deactivated, and every
	/// m_anims object within 1.5 units of the trigger is queued to start 0.6 s later. Update also
	/// calls this for a fired m_animsR object.
	/// </summary>
	public void MyPushAnimEnded(GameObject p_go) 
	{
		float maxDistance = 1.5f;
		// Activate FX and Scripts for SPL/SLJ
		if (m_playerController.m_triggers != null && m_fxs != null)
		{
			foreach (GameObject triggerE in m_playerController.m_triggers)
			{
				if (triggerE.activeSelf)
				{
					// Converting to Vector2 drops z, so depth does not affect the distance.
					Vector2 distV2 = triggerE.transform.position-p_go.transform.position;
					MyStateData st_triggerE = triggerE.GetComponent<MyStateData>();
					if ((st_triggerE.m_state == MyScene.MyLayerState.SPL && distV2.magnitude < 3f) ||
					    (st_triggerE.m_state == MyScene.MyLayerState.SLJ && distV2.magnitude < 4f))
					{
						foreach (GameObject fxE in m_fxs)
						{
							MyStateData st_fxE = fxE.GetComponent<MyStateData>();
							if (st_fxE.m_state == st_triggerE.m_state)
							{
								Vector3 v3 = Vector3.zero;
								v3.x = triggerE.transform.position.x;
								v3.y = triggerE.transform.position.y;
								v3.z = fxE.transform.position.z;
								fxE.transform.position = v3;

								MyAnimatedTexture animTex = fxE.GetComponentInChildren<MyAnimatedTexture>();
								if (animTex != null)
								{
									animTex.Reset();
									animTex.enabled = true;
								} else
								{
									Debug.LogWarning("No AnimTexture for "+fxE.name);
								}

								MeshRenderer meshRend = fxE.GetComponentInChildren<MeshRenderer>();
								if (meshRend != null)
								{
									meshRend.enabled = true;
								} else
								{
									Debug.LogWarning("No MeshRenderer for "+fxE.name);
								}
								p_go.SetActive(false);
								triggerE.SetActive(false);
								// Each nearby anim gets its own queue entry and Invoke, so two
								// anims within 1.5 units lead to two StartHiddenAnim calls.
								foreach(GameObject anim in m_anims)
								{
									distV2 = anim.transform.position - triggerE.transform.position;
									if(distV2.magnitude < maxDistance)
									{
										m_ha_gos.Enqueue(anim);
										Invoke("StartHiddenAnim", 0.6f);
									}
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Chooses one MyLayerState from the controller's flags, shows the m_states entries in it and
	/// hides the others; entries without a MyAnimatedTexture are never touched. Priority runs FLY,
	/// moving in the air, PSH, stopped, then moving on the ground, each checking the carried mode
	/// first and ending with plain JMP, STP or RUN.
	/// </summary>
	void SetPlayerState()
	{
		// There can be null
		for (int i = 0; i < m_states.Count; i++)
		{
			MeshRenderer m_i = m_states[i].GetComponentInChildren<MeshRenderer>();
			MyStateData st_i = m_states[i].GetComponent<MyStateData>();
			MyAnimatedTexture animT = m_states[i].GetComponentInChildren<MyAnimatedTexture>();

			if (animT == null) { continue; }
			
			if (m_playerController.IsGoingLeft())
			{
				animT.m_right = false;
			} else
			{
				animT.m_right = true;
			}

			// NA entries are always hidden.
			if (st_i.m_state == MyScene.MyLayerState.NA)
			{
				m_i.enabled = false;
			} else 
			if (m_playerController.Is_FLY())
			{
				if (st_i.m_state == MyScene.MyLayerState.FLY)
				{
					// A matching entry is enabled, and its sound played, only when its index
					// differs from m_curr_state, so the sound starts once on entering the state
					// and not every frame.
					if (m_curr_state != i)
					{
						m_curr_state = i;
						m_i.enabled = true;
						PlaySound(m_states[i]);
					}
				} else
				{
					m_i.enabled = false;
				}
			} else 
			if (m_playerController.IsAirMoving())
			{
				if (m_playerController.Is_BYC())
				{
					if (st_i.m_state == MyScene.MyLayerState.RUN_BYC)
					{
						if (m_curr_state != i)
						{
							m_curr_state = i;
							m_i.enabled = true;
							PlaySound(m_states[i]);
						}
					} else
					{
						m_i.enabled = false;
					}
				} else 
				if (m_playerController.Is_SKT())
				{
					if (st_i.m_state == MyScene.MyLayerState.JMP_SKT)
					{
						if (m_curr_state != i)
						{
							m_curr_state = i;
							m_i.enabled = true;
						}
					} else
					{
						m_i.enabled = false;
					}
				} else 
				if (m_playerController.Is_SRF())
				{
					if (st_i.m_state == MyScene.MyLayerState.JMP)
					{
						if (m_curr_state != i)
						{
							m_curr_state = i;
							m_i.enabled = true;
						}
					} else
					{
						m_i.enabled = false;
					}
				} else 
				if (m_playerController.Is_HEL())
				{
					if (st_i.m_state == MyScene.MyLayerState.HEL)
					{
						if (m_curr_state != i)
						{
							m_curr_state = i;
							m_i.enabled = true;
						}
					} else
					{
						m_i.enabled = false;
					}
				} else 
				if (m_playerController.Is_GUN())
				{
					if (st_i.m_state == MyScene.MyLayerState.JMP_GUN)
					{
						if (m_curr_state != i)
						{
							m_curr_state = i;
							m_i.enabled = true;
						}
					} else
					{
						m_i.enabled = false;
					}
				} else 
				if (m_playerController.Is_HAM())
				{
					if (st_i.m_state == MyScene.MyLayerState.RUN_HAM)
					{
						if (m_curr_state != i)
						{
							m_curr_state = i;
							m_i.enabled = true;
						}
					} else
					{
						m_i.enabled = false;
					}
				} else
				if (st_i.m_state == MyScene.MyLayerState.JMP)
				{
					if (m_curr_state != i)
					{
						// On level 2 a jump that begins while death is pending stops the HEL sound
						// before the jump sound plays.
						if (m_level == 2 && m_will_die)
						{
							StopSoundState(MyScene.MyLayerState.HEL);
						}
						m_curr_state = i;
						m_i.enabled = true;
						PlaySound(m_states[i]);
					}
				} else
				{
					m_i.enabled = false;
				}
			} else 
			if (m_playerController.Is_PSH())
			{
				if (st_i.m_state == MyScene.MyLayerState.PSH)
				{
					if (m_curr_state != i)
					{
						m_curr_state = i;
						m_i.enabled = true;
					}
				} else
				{
					m_i.enabled = false;
				}
			} else
			if (m_playerController.IsStopped())
			{
				if (m_playerController.Is_POW())
				{
					if (st_i.m_state == MyScene.MyLayerState.POW)
					{
						if (m_curr_state != i)
						{
							m_curr_state = i;
							m_i.enabled = true;
							// The POW sound uses the sample index chosen by the controller.
							PlaySound(m_states[i], m_playerController.GetAudioSampleNum());
						}
					} else
					{
						m_i.enabled = false;
					}
				} else 
				if (m_playerController.Is_BYC())
				{
					if (st_i.m_state == MyScene.MyLayerState.STP_BYC)
					{
						if (m_curr_state != i)
						{
							m_curr_state = i;
							m_i.enabled = true;
							PlaySound(m_states[i]);
						}
					} else
					{
						m_i.enabled = false;
					}
				} else 
				if (m_playerController.Is_SKT())
				{
					if (st_i.m_state == MyScene.MyLayerState.RUN_SKT)
					{
						if (m_curr_state != i)
						{
							m_curr_state = i;
							m_i.enabled = true;
						}
					} else
					{
						m_i.enabled = false;
					}
				} else 
				if (m_playerController.Is_SRF())
				{
					if (st_i.m_state == MyScene.MyLayerState.RUN_SRF)
					{
						if (m_curr_state != i)
						{
							m_curr_state = i;
							m_i.enabled = true;
						}
					} else
					{
						m_i.enabled = false;
					}
				} else 
				if (m_playerController.Is_HEL())
				{
					if (st_i.m_state == MyScene.MyLayerState.HEL)
					{
						if (m_curr_state != i)
						{
							m_curr_state = i;
							m_i.enabled = true;
						}
					} else
					{
						m_i.enabled = false;
					}
				} else 
				if (m_playerController.Is_FIR_do())
				{
					// Checked before GUN, so while FIR_do holds the FIR_GUN entry shows in place
					// of STP_GUN.
					if (st_i.m_state == MyScene.MyLayerState.FIR_GUN)
					{
						if (m_curr_state != i)
						{
							m_curr_state = i;
							m_i.enabled = true;
						}
					} else
					{
						m_i.enabled = false;
					}
				} else 
				if (m_playerController.Is_GUN())
				{
					if (st_i.m_state == MyScene.MyLayerState.STP_GUN)
					{
						if (m_curr_state != i)
						{
							m_curr_state = i;
							m_i.enabled = true;
						}
					} else
					{
						m_i.enabled = false;
					}
				} else 
				if (m_playerController.Is_HIT())
				{
					if (st_i.m_state == MyScene.MyLayerState.FIR_HAM)
					{
						if (m_curr_state != i)
						{
							m_curr_state = i;
							m_i.enabled = true;
							PlaySound(m_states[i]);
						}
					} else
					{
						m_i.enabled = false;
					}
				} else 
				if (m_playerController.Is_HAM())
				{
					if (st_i.m_state == MyScene.MyLayerState.STP_HAM)
					{
						if (m_curr_state != i)
						{
							m_curr_state = i;
							m_i.enabled = true;
						}
					} else
					{
						m_i.enabled = false;
					}
				} else
				if (st_i.m_state == MyScene.MyLayerState.STP)
				{
					if (m_curr_state != i)
					{
						m_curr_state = i;
						m_i.enabled = true;
					}
				} else
				{
					m_i.enabled = false;
				}
			} else
			if (m_playerController.Is_BYC())
			{
				if (st_i.m_state == MyScene.MyLayerState.RUN_BYC)
				{
					if (m_curr_state != i)
					{
						m_curr_state = i;
						m_i.enabled = true;
						PlaySound(m_states[i]);
					}
				} else
				{
					m_i.enabled = false;
				}
			} else 
			if (m_playerController.Is_SKT())
			{
				if (st_i.m_state == MyScene.MyLayerState.RUN_SKT)
				{
					if (m_curr_state != i)
					{
						m_curr_state = i;
						m_i.enabled = true;
					}
				} else
				{
					m_i.enabled = false;
				}
			} else 
			if (m_playerController.Is_SRF())
			{
				if (st_i.m_state == MyScene.MyLayerState.RUN_SRF)
				{
					if (m_curr_state != i)
					{
						m_curr_state = i;
						m_i.enabled = true;
					}
				} else
				{
					m_i.enabled = false;
				}
			} else 
			if (m_playerController.Is_HEL())
			{
				if (st_i.m_state == MyScene.MyLayerState.HEL)
				{
					if (m_curr_state != i)
					{
						m_curr_state = i;
						m_i.enabled = true;
						PlaySound(m_states[i]);
					}
				} else
				{
					m_i.enabled = false;
				}
			} else 
			if (m_playerController.Is_GUN())
			{
				if (st_i.m_state == MyScene.MyLayerState.RUN_GUN)
				{
					if (m_curr_state != i)
					{
						m_curr_state = i;
						m_i.enabled = true;
					}
				} else
				{
					m_i.enabled = false;
				}
			} else 
			if (m_playerController.Is_HAM())
			{
				if (st_i.m_state == MyScene.MyLayerState.RUN_HAM)
				{
					if (m_curr_state != i)
					{
						m_curr_state = i;
						m_i.enabled = true;
					}
				} else
				{
					m_i.enabled = false;
				}
			} else
			if (st_i.m_state == MyScene.MyLayerState.RUN)
			{
				if (m_curr_state != i)
				{
					m_curr_state = i;
					m_i.enabled = true;
					// Returning to a plain run on level 2 also stops the HEL sound.
					if (m_level == 2)
					{
						StopSoundState(MyScene.MyLayerState.HEL);
					}
				}
			} else
			{
				m_i.enabled = false;
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		// The camera component is guaranteed by RequireComponent; m_camera_limits must hold at
		// least one entry, whose y and z set the first camera limits unchanged.
		m_camera = GetComponent<MyGameCamera>();
		m_camera.GetFe().SetScreenState(MyScene.MyLayerState.LVL);

		m_camera.SetTarget(m_player.transform);
		m_camera.SetLimits(m_camera_limits[0].y, m_camera_limits[0].z);
		if (m_start_level == null)
		{
			m_start_level = new List<Vector3>();
		}
		// With no start positions set, the player's scene position becomes the only entry, so
		// SetupStartPosition always has one to fall back on.
		if (m_start_level.Count == 0)
		{
			m_start_level.Add(new Vector3(m_player.transform.position.x, m_player.transform.position.y, m_player.transform.position.z));
		}

		m_playerController = m_player.GetComponent<MyPlayerController>();
		
		HideDrops();
		PlaySound(m_player);
		// Pauses everything, this object included through OnPauseGame, so play starts only when
		// OnUnPauseGame arrives.
		PauseGame();
		SetPlayerState();
	}

	// Update is called once per frame
	void Update()
	{
		// While paused no death checks, pickups or state changes happen.
		if (m_game_paused) { return; }

		// Check camera limits
		if (!m_will_die)
		{
			// Every entry whose x the player has passed is applied in list order, so the last one
			// passed wins. Example: entry (50, -10, 20) with the player at x 60 gives a floor of
			// -11.5, a ceiling of 21.5 and camera limits -4 and 17.
			foreach (Vector3 limitE in m_camera_limits)
			{
				if (m_player.transform.position.x > limitE.x)
				{
					m_player_die_y_min = limitE.y - 1.5f;
					m_player_die_y_max = limitE.z + 1.5f;
					m_camera.SetLimits(limitE.y + 6f, limitE.z - 3f);
				}
			}
		}
		
		// Alive
		if (m_level == 2 && m_playerController.Is_HEL())
		{
			// On level 2 in HEL mode leaving the band in either direction costs a life, with the
			// second JMP sample if lives remain; in every other case only falling below the floor
			// counts.
			if (m_player.transform.position.y < m_player_die_y_min || m_player.transform.position.y > m_player_die_y_max)
			{
				Died(true);
			}	
		} else
		if (m_player.transform.position.y < m_player_die_y_min)
		{
			Died();
		}

		// Trigger Pos (for hit anim and FIR)
		Vector2 triggerPos = m_playerController.GetTriggerPos();

		// Parallax
		if (m_level == 1 && m_start_parallax != null && !m_done_set_parallax && m_start_parallax.Count > 0)
		{
			// The loop does not break, so every entry above the player goes out in list order
			// within the same frame, its z dropped by the Vector2 parameter.
			foreach (Vector3 paraE in m_start_parallax)
			{
				if (m_player.transform.position.y < paraE.y)
				{
					m_done_set_parallax = true;
					SetParallax(paraE);
				}
			}
		}
		
		// Check Camera Score Adjustment
		if (m_playerController.ShouldDo_VIT())
		{
			m_camera.GetHud().Do_VIT();
			PlayFx(triggerPos, MyScene.MyLayerState.VIT, true);
		}
		if (m_playerController.ShouldDo_SAR())
		{
			PlayFx(triggerPos, MyScene.MyLayerState.SAR);
		}
		if (m_playerController.ShouldDo_SEM())
		{
			PlayFx(Vector2.zero, MyScene.MyLayerState.SEM);
		}
		if (m_playerController.ShouldDo_BUT())
		{
			PlayFx(Vector2.zero, MyScene.MyLayerState.BUT, true);
		}
		if (m_playerController.ShouldDo_TRS())
		{
			PlayFx(Vector2.zero, MyScene.MyLayerState.TRS, true);

			if (m_animsH != null)
			{
				// Restores the first hidden m_animsH object within m_TRS_eps of the player on both
				// axes.
				foreach(GameObject hoA in m_animsH)
				{
					if (!hoA.activeSelf)
					{
						if (Mathf.Abs(m_player.transform.position.x - hoA.transform.position.x) < m_TRS_eps)
						{
							if (Mathf.Abs(m_player.transform.position.y - hoA.transform.position.y) < m_TRS_eps)
							{
								hoA.SetActive(true);
								break;
							}
						}
					}
				}
			}
		}	
		// -1 means nothing was picked up; any other value is passed to the HUD.
		int pck_num = m_playerController.ShouldDo_PCK();
		if (pck_num > -1)
		{
			m_camera.GetHud().Do_PCK(pck_num);
		}
		if (m_playerController.ShouldDo_RES())
		{
			m_camera.GetHud().Do_RES();
		}
		// ANI-specific stuff
		if (m_playerController.ShouldDo_ANI() && m_anims != null)
		{
			// The EFF trigger nearest the trigger point defines the box; every m_anims object
			// inside it, by IsAffected, starts its push anim.
			GameObject close_effect = m_playerController.GetClosestTrigger(triggerPos, MyScene.MyLayerState.EFF);
			if (close_effect != null)
			{
				foreach (GameObject anim in m_anims)
				{
					if (IsAffected(close_effect, anim.transform.position))
					{
						MyPushAnim pushScr = anim.GetComponent<MyPushAnim>();
						pushScr.enabled = true;
						// A later no-end anim overwrites the stored pair, but each one schedules
						// its own reset.
						if (pushScr.m_noEnd)
						{
							m_noEndTriggerANI = m_playerController.GetTriggerGo();
							m_noEndPushAnim = pushScr;
							Invoke("ResetNoEndPushAnim", m_noEndPushAnim.m_timeEnd);
						}
					}	
				}
			}
		}
		// FIR-specific stuff
		if (m_playerController.Is_FIR())
		{
			m_camera.SetAdjustData(m_playerController.GetTriggerPos().x, 10f, 20f, 11f);
		}
		if (m_playerController.Is_FIR_done())
		{
			if (m_animsR != null)
			{
				bool found = false;
				// found ends true only when some active object had an SLJ trigger but none lay
				// within 1 unit; the fire is then finished as a miss. With no SLJ trigger at all,
				// neither result is reported.
				foreach (GameObject animR in m_animsR)
				{
					if (animR.activeSelf)
					{							
						GameObject closest_spl = m_playerController.GetClosestTrigger(animR.transform.position, MyScene.MyLayerState.SLJ);
						if (closest_spl != null)
						{
							float distance = ((Vector2)animR.transform.position - (Vector2)closest_spl.transform.position).magnitude;
							
							if (distance < 1f)
							{
								MyPushAnimEnded(animR);
								MyPushAnim pushScr = animR.GetComponent<MyPushAnim>();
								pushScr.enabled = true; // Fire
								animR.SetActive(false);
								m_playerController.Finish_FIR_do(true);
								// Cleared on a hit so the miss report below does not follow
								// Finish_FIR_do(true).
								found = false;
								break;
							}
							found = true;
						}
					}
				}
				if (found)
				{
					m_playerController.Finish_FIR_do(false);
				}
			}
		}
		// POW, BYC, SKT, SRF, HEL, GUN or HAM: pick up nearby HO
		if (m_playerController.Is_POW() || m_playerController.Is_BYC() || m_playerController.Is_SKT() || m_playerController.Is_SRF() ||
		    m_playerController.Is_HEL() || m_playerController.Is_GUN() || m_playerController.Is_HAM())
		{
			// In any carry mode, the first active m_animsH object within m_DRP_eps of the player
			// on both axes is hidden and marked as carried.
			if (m_animsH != null)
			{
				foreach(GameObject hoA in m_animsH)
				{
					if (hoA.activeSelf)
					{
						if (Mathf.Abs(m_player.transform.position.x - hoA.transform.position.x) < m_DRP_eps)
						{
							if (Mathf.Abs(m_player.transform.position.y - hoA.transform.position.y) < m_DRP_eps)
							{
								hoA.SetActive(false);
								m_picked_up = true;
								break;
							}
						}
					}
				}
			}
		}
		// Eat DRP to put back HO
		if (m_playerController.Is_DRP() && m_picked_up)
		{
			if (m_animsH != null)
			{
				foreach(GameObject hoA in m_animsH)
				{
					// A DRP while carrying restores the first hidden object within m_DRP_eps of
					// the player, which need not be the one picked up.
					if (!hoA.activeSelf)
					{
						if (Mathf.Abs(m_player.transform.position.x - hoA.transform.position.x) < m_DRP_eps)
						{
							if (Mathf.Abs(m_player.transform.position.y - hoA.transform.position.y) < m_DRP_eps)
							{
								hoA.SetActive(true);
								m_picked_up = false;
								break;
							}
						}
					}
				}
			}
		}

		// Check player
		SetPlayerState();
	}
}
