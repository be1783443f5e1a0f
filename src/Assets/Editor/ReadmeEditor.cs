/*
 * Custom inspector for Readme assets that also selects the readme once per editor session. The
 * static constructor runs when the editor loads and queues SelectReadmeAutomatically. A
 * SessionState flag stops that from repeating within the session. The asset's loadedLayout flag
 * limits the window-layout load to the first time the readme is ever shown. SelectReadme doubles
 * as the Help menu item, and each inspector draw calls Init so the GUI styles exist before the
 * header and sections use them.
 */
using System.IO;
using System.Reflection;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;

#pragma warning disable 219 // Variable is assigned but its value is never used

namespace UnityEditor
{
	[CustomEditor(typeof(Readme))]
	[InitializeOnLoad]
	public class ReadmeEditor : Editor
	{
		/// <summary>
		/// SessionState survives script recompiles but not an editor restart, so the readme is
		/// selected once per editor session.
		/// </summary>
		static string s_ShowedReadmeSessionStateName = "ReadmeEditor.showedReadme";

		static float kSpace = 16f;

		static ReadmeEditor()
		{
			// Deferred until the editor's next update, so the asset search runs outside the
			// load-time static constructor.
			EditorApplication.delayCall += SelectReadmeAutomatically;
		}

		static void SelectReadmeAutomatically()
		{
			if (!SessionState.GetBool(s_ShowedReadmeSessionStateName, false))
			{
				var readme = SelectReadme();
				// Set even when no readme was found, so a failed search is not retried this
				// session.
				SessionState.SetBool(s_ShowedReadmeSessionStateName, true);

				if (readme && !readme.loadedLayout)
				{
					LoadLayout();
					readme.loadedLayout = true;
					// Marks the asset as changed so the loadedLayout flag is saved and the layout
					// is not loaded again in later sessions.
					EditorUtility.SetDirty(readme);
				}
			}
		}

		static void LoadLayout(bool tutorial = false)
		{
			var assembly = typeof(EditorApplication).Assembly;
			// WindowLayout is reached by reflection; passing true makes GetType throw if the type
			// is absent.
			var windowLayoutType = assembly.GetType("UnityEditor.WindowLayout", true);
			var method = windowLayoutType.GetMethod("LoadWindowLayout", BindingFlags.Public | BindingFlags.Static);
			// For example, tutorial true gives dataPath/Mirror/Editor/LayoutTutorial.wlt and false
			// gives dataPath/Mirror/Editor/Layout.wlt.
			method.Invoke(null, new object[] { Path.Combine(Application.dataPath, $"Mirror/Editor/Layout{(tutorial ? "Tutorial" : "")}.wlt"), false });
		}

		public static void ShowTutorial() => LoadLayout(tutorial: true);

		[MenuItem("Help/Mirror", false, 2000)]
		static Readme SelectReadme()
		{
			// The filter matches assets named Readme of type Readme; zero or several matches log a
			// message and return null.
			var ids = AssetDatabase.FindAssets("Readme t:Readme");
			if (ids.Length == 1)
			{
				var readmeObject = AssetDatabase.LoadMainAssetAtPath(AssetDatabase.GUIDToAssetPath(ids[0]));

				Selection.objects = new Object[] { readmeObject };

				return (Readme)readmeObject;
			}
			else
			{
				Debug.Log("Couldn't find a readme");
				return null;
			}
		}

		/// <summary>
		/// Replaces the default inspector header with the readme's icon and title.
		/// </summary>
		protected override void OnHeaderGUI()
		{
			var readme = (Readme)target;
			Init();

			// Icon side is a third of the view width minus 20, capped at 128; a 300-pixel view
			// gives 80, and a 600-pixel view gives 128.
			var iconWidth = Mathf.Min(EditorGUIUtility.currentViewWidth / 3f - 20f, 128f);

			GUILayout.BeginHorizontal("In BigTitle");
			{
				GUILayout.Label(readme.icon, GUILayout.Width(iconWidth), GUILayout.Height(iconWidth));
				GUILayout.Label(readme.title, TitleStyle);
			}
			GUILayout.EndHorizontal();
		}

		public override void OnInspectorGUI()
		{
			var readme = (Readme)target;
			Init();

			// Each section draws only its non-empty fields and is followed by a fixed gap; url
			// opens only when its link label is clicked.
			foreach (var section in readme.sections)
			{
				if (!string.IsNullOrEmpty(section.heading))
				{
					GUILayout.Label(section.heading, HeadingStyle);
				}
				if (!string.IsNullOrEmpty(section.text))
				{
					GUILayout.Label(section.text, BodyStyle);
				}
				if (!string.IsNullOrEmpty(section.linkText))
				{
					if (LinkLabel(new GUIContent(section.linkText)))
					{
						Application.OpenURL(section.url);
					}
				}
				GUILayout.Space(kSpace);
			}
		}

		/// <summary>
		/// Guards Init so the styles are built on the first draw of this editor instance and then
		/// reused.
		/// </summary>
		bool m_Initialized;

		GUIStyle LinkStyle { get { return m_LinkStyle; } }
		[SerializeField] GUIStyle m_LinkStyle;

		GUIStyle TitleStyle { get { return m_TitleStyle; } }
		[SerializeField] GUIStyle m_TitleStyle;

		GUIStyle HeadingStyle { get { return m_HeadingStyle; } }
		[SerializeField] GUIStyle m_HeadingStyle;

		GUIStyle BodyStyle { get { return m_BodyStyle; } }
		[SerializeField] GUIStyle m_BodyStyle;

		void Init()
		{
			if (m_Initialized)
				return;
			m_BodyStyle = new GUIStyle(EditorStyles.label);
			m_BodyStyle.wordWrap = true;
			m_BodyStyle.fontSize = 14;

			// Title, heading and link styles start as copies of the body style, inheriting word
			// wrap and size 14 before their own overrides.
			m_TitleStyle = new GUIStyle(m_BodyStyle);
			m_TitleStyle.fontSize = 26;

			m_HeadingStyle = new GUIStyle(m_BodyStyle);
			m_HeadingStyle.fontSize = 18;

			m_LinkStyle = new GUIStyle(m_BodyStyle);
			m_LinkStyle.wordWrap = false;
			// Match selection color which works nicely for both light and dark skins
			m_LinkStyle.normal.textColor = new Color(0x00 / 255f, 0x78 / 255f, 0xDA / 255f, 1f);
			m_LinkStyle.stretchWidth = false;

			m_Initialized = true;
		}

		bool LinkLabel(GUIContent label, params GUILayoutOption[] options)
		{
			// Reserves space sized to the text in the link style, underlines its bottom edge and
			// shows a hand cursor over it.
			var position = GUILayoutUtility.GetRect(label, LinkStyle, options);

			Handles.BeginGUI();
			Handles.color = LinkStyle.normal.textColor;
			Handles.DrawLine(new Vector3(position.xMin, position.yMax), new Vector3(position.xMax, position.yMax));
			// Resets the Handles color so later handle drawing is not tinted with the link color.
			Handles.color = Color.white;
			Handles.EndGUI();

			EditorGUIUtility.AddCursorRect(position, MouseCursor.Link);

			// True on the frame the label is clicked.
			return GUI.Button(position, label, LinkStyle);
		}
	}
}
