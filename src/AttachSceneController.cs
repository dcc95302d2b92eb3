using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The scene controller every scene carries. It hands each unit the exclusion lock before the
/// first request, shows the scene once every unit has released it, and moves between scenes with
/// a fade, handing the next scene its parameters.
/// </summary>
public class AttachSceneController : SceneController
{
	private const string STORY_ID = "story_id";
	private const string STORY_TYPE = "story_type";
	private const string STORY_FILE = "story_file";
	private const string NEXT_SCENE = "next_scene";
	private const string NEXT_SCENE_PARAMS = "next_scene_params";

	/// <summary>Parameters handed from GotoScene to the next scene's controller.</summary>
	private static Dictionary<string, object> nextSceneParamSet;

	/// <summary>Scenes left with dontStack false, newest on top.</summary>
	private static readonly Stack<SceneNameType> sceneStack = new Stack<SceneNameType>();

	public TransitionController sceneTransition;
	public MainMenu.MainMenuUnit mainMenu;
	public StatusBar.StatusBarUnit statusBar;

	/// <summary>When set before the first reply, the scene appears only after the images are downloaded.</summary>
	public bool RequirePreloadImage { get; set; }

	private bool isLeaving;

	public Dictionary<string, object> SceneParamSet { get; private set; }

	public SceneNameType CurrentScene
	{
		get { return SceneNameUtility.GetSceneTypeByName(Application.loadedLevelName); }
	}

	protected override void Awake()
	{
		base.Awake();
		SceneParamSet = nextSceneParamSet;
		nextSceneParamSet = null;
	}

	/// <summary>
	/// Every unit takes the exclusion lock before any unit queues its requests.
	/// </summary>
	protected override void PreRequest(ApiRequest request)
	{
		foreach (UnitBehaviour unit in units)
		{
			AttachUnitBehaviour attachUnit = unit as AttachUnitBehaviour;
			if (attachUnit != null)
			{
				attachUnit.controller = this;
				attachUnit.OnExclusion();
			}
		}
	}

	protected override void OnJsonParsed()
	{
		base.OnJsonParsed();
		AppearScene();
	}

	/// <summary>
	/// Sends what the units have queued on the shared request since the last send.
	/// </summary>
	public void ExecuteRequest()
	{
		SendRequests();
	}

	/// <summary>
	/// Fades the scene in once no unit holds the exclusion lock.
	/// </summary>
	public void AppearScene()
	{
		StartCoroutine(WaitAndAppear());
	}

	private IEnumerator WaitAndAppear()
	{
		while (System.Array.Exists(units, unit => unit is AttachUnitBehaviour && unit && ((AttachUnitBehaviour)unit).IsExclusion))
		{
			yield return null;
		}
		// The unit that asked for the preload runs it; the scene waits until its queue is done.
		while (RequirePreloadImage && SingletonBehaviour<ImageLoader>.Instance.IsPreDownloadRequired())
		{
			yield return null;
		}
		// A first reply that already left the scene keeps its fade out.
		if (!isLeaving)
		{
			sceneTransition.FadeIn(SceneTransition.FadeAnimationType.FADE_BLACK);
		}
	}

	/// <summary>
	/// Downloads the images queued on the ImageLoader, then runs onFinished. A failed download
	/// offers a retry. keepLoadingIcon leaves the loading icon shown for the caller to hide.
	/// </summary>
	public void StartPreDownloadImage(System.Action onFinished, bool keepLoadingIcon = false)
	{
		ImageLoader loader = SingletonBehaviour<ImageLoader>.Instance;
		if (!loader.IsPreDownloadRequired())
		{
			onFinished();
			return;
		}
		ShowLoadingIconAnime();
		loader.StartPreDownload((success) =>
		{
			if (!keepLoadingIcon)
			{
				HideLoadingIconAnime();
			}
			if (success)
			{
				onFinished();
				return;
			}
			PopupUtility.ShowOKOnlyMessagePopup(ExternalTextController.Instance.GetText("common_label_connection_error"),
				ExternalTextController.Instance.GetText("common_label_connection_no_error_code"),
				(button) => StartPreDownloadImage(onFinished, keepLoadingIcon));
		});
	}

	/// <summary>
	/// Sends the message to every unit of the scene but the sender.
	/// </summary>
	public void SendUnitMessage(UnitBehaviour sender, string message, object value)
	{
		foreach (UnitBehaviour unit in units)
		{
			if (unit && unit != sender)
			{
				unit.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// A pass-through scene moves straight on to the scene its parameters name.
	/// </summary>
	public void SetReadyGotoScene()
	{
		object next;
		if (SceneParamSet == null || !SceneParamSet.TryGetValue(NEXT_SCENE, out next) || next == null)
		{
			return;
		}
		object nextParams;
		SceneParamSet.TryGetValue(NEXT_SCENE_PARAMS, out nextParams);
		GotoScene(SceneNameUtility.GetSceneTypeByName(next.ToString()), nextParams as Dictionary<string, object>, true, SceneTransition.FadeAnimationType.IMMEDIATE);
	}

	public void GotoScene(SceneNameType sceneName, Dictionary<string, object> sceneParamSet, bool dontStack, SceneTransition.FadeAnimationType transitionType)
	{
		// A second call while the fade out runs is dropped, so the first destination wins.
		if (isLeaving)
		{
			return;
		}
		isLeaving = true;
		nextSceneParamSet = sceneParamSet;
		if (!dontStack)
		{
			sceneStack.Push(CurrentScene);
		}
		sceneTransition.FadeOut(transitionType, () =>
		{
			SceneManager.LoadScene(SceneNameUtility.GetSceneNameByType(sceneName));
		});
	}

	/// <summary>
	/// Plays the story, then moves to nextScene with its parameters. storyType 0 is a main story.
	/// </summary>
	public void GotoStoryPlay(int storyId, SceneNameType nextScene = SceneNameType.HOME, Dictionary<string, object> nextSceneParams = null, int storyType = 0)
	{
		var param = new Dictionary<string, object>
		{
			{ STORY_ID, storyId },
			{ STORY_TYPE, storyType },
			{ NEXT_SCENE, SceneNameUtility.GetSceneNameByType(nextScene) },
			{ NEXT_SCENE_PARAMS, nextSceneParams },
		};
		GotoScene(SceneNameType.STORY_ENGINE, param, true, SceneTransition.FadeAnimationType.FADE_BLACK);
	}

	public void GotoStoryPlayWithFilePath(string storyFile, SceneNameType nextScene, Dictionary<string, object> nextSceneParams)
	{
		var param = new Dictionary<string, object>
		{
			{ STORY_FILE, storyFile },
			{ NEXT_SCENE, SceneNameUtility.GetSceneNameByType(nextScene) },
			{ NEXT_SCENE_PARAMS, nextSceneParams },
		};
		GotoScene(SceneNameType.STORY_ENGINE, param, true, SceneTransition.FadeAnimationType.FADE_BLACK);
	}
}
