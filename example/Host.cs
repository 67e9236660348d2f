using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the scene, runs the frames and takes one command a line, as a phone
/// would give touches, tilts and the back key; the screen is printed as text.
/// </summary>
public class Host
{
	private const float FRAME = 1f / 60f;

	public Host()
	{
		Scene.Build();
	}

	/// <summary>
	/// Runs one command and returns the screen after it.
	/// </summary>
	public string Do(string line)
	{
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string argument = words.Length > 1 ? words[1] : string.Empty;
		switch(words.Length > 0 ? words[0] : string.Empty)
		{
			case "wait": EngineLoop.Run(Number(argument)); break;
			case "press": Press(argument); break;
			case "back": Input.PressKey(KeyCode.Escape); EngineLoop.Frame(FRAME); break;
			case "axis": Input.SetAxis("Horizontal", Number(argument)); EngineLoop.Frame(FRAME); break;
			case "tilt": Input.gyro.attitude = Quaternion.Euler(0f, -Number(argument), 0f); EngineLoop.Frame(FRAME); break;
			case "touch": Touch(argument.Split(' ')); break;
			case "type": Type(argument); break;
			case "standin": StandIn(argument.Split(' ')); break;
			case "screen": case "": break;
			default: return "unknown command: " + line + "\n";
		}
		return Screen();
	}

	private static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A button: the public method of that component in the scene, the active one first; a word
	/// after it is the method's one argument (e.g. InterfaceManager.SetState ScoresLogin).
	/// </summary>
	private static void Press(string target)
	{
		string[] parts = target.Split(new char[] { '.', ' ' }, 3);
		MonoBehaviour behaviour = Find(parts[0]);
		MethodInfo method = behaviour == null ? null : Array.Find(behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public), m => m.Name == parts[1] && m.GetParameters().Length == parts.Length - 2);
		if(method == null)
		{
			throw new ArgumentException("no button " + target);
		}
		System.Type type = parts.Length > 2 ? method.GetParameters()[0].ParameterType : null;
		method.Invoke(behaviour, type == null ? null : new object[] { type.IsEnum ? Enum.Parse(type, parts[2]) : Convert.ChangeType(parts[2], type, CultureInfo.InvariantCulture) });
		EngineLoop.Frame(FRAME);
	}

	/// <summary>
	/// The Google Play stand-in: "friend NAME HUNDREDTHS" adds a friend's score, "fail" makes the
	/// next sign-in fail; it always prints the scores submitted and the events reported.
	/// </summary>
	private static void StandIn(string[] words)
	{
		if(words[0] == "friend")
		{
			GooglePlayStandIn.AddFriendScore(words[1], long.Parse(words[2], CultureInfo.InvariantCulture));
		}
		GooglePlayStandIn.connectFails |= words[0] == "fail";
		Debug.Log("stand-in: submitted " + string.Join(", ", GooglePlayStandIn.submitted.ConvertAll(s => s.score.ToString()))
			+ "; events " + string.Join(", ", System.Linq.Enumerable.Select(GooglePlayStandIn.events, e => e.Key + "=" + e.Value)));
	}

	/// <summary>
	/// The touch HUD's slider: down, drag or up at a screen position.
	/// </summary>
	private static void Touch(string[] words)
	{
		InputHUDTouch hud = (InputHUDTouch)Find("InputHUDTouch");
		PointerEventData data = new PointerEventData(null);
		data.pointerId = 1;
		RaycastResult raycast = data.pointerCurrentRaycast;
		raycast.screenPosition = new Vector2(Number(words[1]), Number(words[2]));
		data.pointerCurrentRaycast = raycast;
		switch(words[0])
		{
			case "down": hud.OnPointerDown(data); break;
			case "drag": hud.OnDrag(data); break;
			default: hud.OnPointerUp(data); break;
		}
		EngineLoop.Frame(FRAME);
	}

	/// <summary>
	/// Types text into the shown panel's input field of that name.
	/// </summary>
	private static void Type(string argument)
	{
		string[] parts = argument.Split(' ', 2);
		foreach(InputField field in Walk<InputField>(Scene.root.transform))
		{
			if(field.name == parts[0] && field.gameObject.activeInHierarchy && field.GetComponentInParent<BaseUIPanel>().isActiveUIPanel)
			{
				field.text = parts.Length > 1 ? parts[1] : string.Empty;
			}
		}
		EngineLoop.Frame(FRAME);
	}

	public static MonoBehaviour Find(string typeName)
	{
		MonoBehaviour found = null;
		foreach(MonoBehaviour behaviour in Walk<MonoBehaviour>(Scene.root.transform))
		{
			if(behaviour.GetType().Name == typeName && (found == null || (!found.gameObject.activeInHierarchy && behaviour.gameObject.activeInHierarchy)))
			{
				found = behaviour;
			}
		}
		return found;
	}

	public static System.Collections.Generic.IEnumerable<T> Walk<T>(Transform parent) where T : Component
	{
		foreach(T component in parent.GetComponents<T>())
		{
			yield return component;
		}
		for(int i = 0; i < parent.childCount; i++)
		{
			foreach(T component in Walk<T>(parent.GetChild(i)))
			{
				yield return component;
			}
		}
	}

	//---------------------------------------------------------------------

	/// <summary>
	/// The interface state, the shown panel's active parts with their texts (and bars not full),
	/// and in a race the HUD's figures, the chasing zombies and the dash trail.
	/// </summary>
	public static string Screen()
	{
		StringBuilder text = new StringBuilder();
		InterfaceManager ui = InterfaceManager.instance;
		text.AppendLine("== " + ui.state + " ==");
		foreach(BaseUIPanel panel in Walk<BaseUIPanel>(Scene.root.transform))
		{
			if(panel.isActiveUIPanel)
			{
				Parts(panel.transform, text);
			}
		}
		PlayerController player = PlayerController.instance;
		if(ui.state == UIPanelHandle.None && player.runner.running)
		{
			Parts(UIPanelStats.instance.transform, text);
			PowerupBase active = GameSession.instance.powerups.active;
			text.AppendLine(string.Format(CultureInfo.InvariantCulture, "  stamina {0:F2}  speed {1:F1}  x {2:F1}  wave {3}  {4}", player.stamina, player.speed,
				player.rigidBody.position.x, GameSession.instance.wave, active == null ? string.Empty : active.id + " life " + active.life.ToString("F2", CultureInfo.InvariantCulture)));
			Transform trails = Scene.Get<Transform>(Scene.Get<ObjectPool>(EffectsManager.instance, "m_TrailPool"), "m_ActiveRoot");
			text.AppendLine("  chasers " + ZombieController.count + (trails.childCount > 0 ? "  dash trail" : string.Empty));
			Parts(InputHUDBase.current.transform, text);
			Parts(TutorialPopup.instance.transform, text);
		}
		return text.ToString();
	}

	private static void Parts(Transform parent, StringBuilder text)
	{
		for(int i = 0; i < parent.childCount; i++)
		{
			GameObject part = parent.GetChild(i).gameObject;
			if(!part.activeSelf || part.GetComponent<PanelContents>() != null)
			{
				continue;
			}
			StringBuilder line = new StringBuilder("  " + part.name);
			foreach(Text label in Walk<Text>(part.transform))
			{
				if(label.gameObject.activeInHierarchy)
				{
					line.Append(": " + label.text);
				}
			}
			foreach(InputField field in Walk<InputField>(part.transform))
			{
				line.Append(": [" + field.text + "]");
			}
			foreach(Image image in part.GetComponents<Image>())
			{
				if(image.sprite != null)
				{
					line.Append(": " + image.sprite.name);
				}
			}
			foreach(Image bar in Walk<Image>(part.transform))
			{
				if(bar.fillAmount < 1f)
				{
					line.Append(" [" + bar.fillAmount.ToString("F2", CultureInfo.InvariantCulture) + "]");
				}
			}
			for(int j = 0; j < part.transform.childCount; j++)
			{
				GameObject icon = part.transform.GetChild(j).gameObject;
				if(icon.activeSelf && icon.name.StartsWith("Icon"))
				{
					line.Append(" <" + icon.name.Substring(4) + ">");
				}
			}
			PulseTwister twister = part.GetComponent<PulseTwister>();
			PulseScaler scaler = part.GetComponent<PulseScaler>();
			if((twister != null && twister.pulsing) || (scaler != null && scaler.pulsing))
			{
				line.Append(" (pulsing)");
			}
			text.AppendLine(line.ToString());
		}
	}
}
