/*
 * Builds and sends one game-server API call per batch: callers queue parameter sets with
 * AddPreRequest or AddKeyRequest, then run SendRequests as a coroutine. SendRequests merges the
 * common device fields and all queued sets into one POST map, encodes it as a form or as encrypted
 * JSON, and sends it with a timeout. It then parses the reply into ServerResult, refreshes the
 * shared GlobalData from it, and runs each ResultReceived handler to completion in turn with a
 * ReceiveEvent. A handler that calls Retry makes the whole send repeat with is_retry set to 1, and
 * the queued batch is cleared once sending ends.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using DataHolder;
using System.Reflection;
using System.Text;


public class ApiRequest
{
	//-------------------------------------------------------------
	// リクエストデータ.

	// リクエスト用のJSONを用意しておき、ここで読み込む想定.
	public class RequestData
	{
		/// <summary>
		/// The batch holds one API name and its parameter entries in order; postStr is overwritten
		/// on each attempt with the unencrypted body text.
		/// </summary>
		public string			apiName;			// アクセスAPI名.
		public List<RequestKeyAndParamSet> keyAndParamSet;	// APIリクエストのパラメータ.
		public string											postStr;
	}

	/// <summary>
	/// A null or empty key means the public instance fields of paramSet are spread into the POST
	/// map; otherwise paramSet is stored whole under key.
	/// </summary>
	public class RequestKeyAndParamSet
	{
		public RequestKeyAndParamSet(string key, object paramSet)
		{
			this.key		= key;
			this.paramSet	= paramSet;
		}

		public string 	key;		//キー
		public object			paramSet;	// APIリクエストのパラメータ.
	}

	public class Suffix
	{
		public string nsid;				//ユーザーネームスペースID
		public int	  charge_ticket_count;		//課金チャージチケット
		public string ticket_count;
		public int appli_point;						//アプリポイント
		public int exchange_coin;					//課金コイン
	}


	/// <summary>
	/// The reply JSON is mapped onto this; result false with an error block is a server-side
	/// failure that still counts as a parsed reply.
	/// </summary>
	public class ServerResult
	{
		public bool result;
		public JsonData data;
		public JsonData user;
		public JsonData system;
		public JsonData popup;
		public JsonData menu;
		public ServerResultErrorData error;
		
	}

	public class ServerResultErrorData
	{
		public int error_status;
		public string error_message;
	}

	public class Response
	{
		public RequestData requestData;
		public JsonData data;
	}


	//-------------------------------------------------------------
	// パブリックメンバ.

	public ApiRequest(string getParam)
	{
		this.getParam = getParam;	

		UseDummyJsonFlag = false;
	}
	
	public bool UseDummyJsonFlag { get; set; }



	// リクエスト準備. APIを複数回読んで良い.
	public bool AddPreRequest(string apiName, string requestKey = null, object paramSet = null)
	{
		// Rejects only a second call naming the API already queued; a null name just adds
		// parameters, and a different name replaces apiName, so the batch targets whichever name
		// was set last.
		if (requestData != null && apiName != null && requestData.apiName == apiName)
		{
			DebugMenu.LogError("ApiRequest Error:同時に複数のAPIをリクエストすることはできません.");
			return false;
		}
		
		if (requestData == null)
		{
			requestData				  = new RequestData();
			requestData.keyAndParamSet = new List<RequestKeyAndParamSet>();
		}
		
		if (apiName != null)
		{
			requestData.apiName = apiName;
		}

		RequestKeyAndParamSet keyandparamset = new RequestKeyAndParamSet(requestKey, paramSet);

		requestData.keyAndParamSet.Add(keyandparamset);

		return true;
	}

	/// <summary>
	/// Adds parameters without touching the API name; if no batch exists yet it is created with
	/// apiName unset until AddPreRequest names one.
	/// </summary>
	public void AddKeyRequest(string requestKey, object paramSet = null)
	{
		AddPreRequest(null, requestKey, paramSet);
	}

	/// <summary>
	/// Only marks that an empty request is wanted so IsEmpty reports false; no API name is queued.
	/// </summary>
	public void AddPreRequest()
	{
		needEmptyRequest = true;
	}

	// 何もない状態かどうか.
	public bool IsEmpty
	{
		get
		{
			return ! needEmptyRequest && requestData == null;
		}
	}

	/// <summary>
	/// Writes is_retry into the map on every attempt. Encrypted mode serializes the map to JSON,
	/// AES-encrypts and Base64-encodes it, and sends "d=" followed by that text; the other mode
	/// builds a WWWForm.
	/// </summary>
	private void UpdatePostData(Dictionary<string, object> postDataMap, int isRetry, bool cryptFlag, out string postStr, out byte[] postData)
	{
		postDataMap["is_retry"] = isRetry;

		if(cryptFlag)
		{
			postStr = JsonMapper.ToJson(postDataMap);
			
			string encryptJsonStr = Crypt.EncryptAESBase64(postStr);
			
			postData = Encoding.UTF8.GetBytes("d=" + encryptJsonStr);
		}
		else
		{
			var wwwForm = new WWWForm();
			
			// NOTE: Currently WWW.POST can't handle List, only arrays so need to convert whenever found.
			foreach (var pair in postDataMap) {
				// Null values and values whose ToString is empty are left out of the form.
				if (null != pair.Value && !string.IsNullOrEmpty(pair.Value.ToString())) {
					// Arrays and lists become repeated key[] fields, e.g. ids = [3, 5] posts
					// ids[]=3 and ids[]=5.
					if (pair.Value.GetType().IsArray)
					{
						var arr = pair.Value as Array;
						foreach (var item in arr)
						{
							wwwForm.AddField(pair.Key + "[]", item.ToString());
						}
					}
					else if (pair.Value is System.Collections.IList)
					{
						var list = pair.Value as System.Collections.IList;
						foreach (var item in list)
						{
							wwwForm.AddField(pair.Key + "[]", item.ToString());
						}
					}
					else
					{

						wwwForm.AddField(pair.Key, pair.Value.ToString());
					}
				}
			}
			
			// postStr serves logging and RequestData; postData is the body actually sent.
			postStr = System.Text.Encoding.UTF8.GetString(wwwForm.data);
			postData = wwwForm.data;
		}
	}

	//-------------------------------------------------------------
	// パブリック関数.

	// サーバにPOST.
	public IEnumerator SendRequests()
	{
		// Without a queued API name nothing is sent and no event is raised.
		if (requestData == null || string.IsNullOrEmpty(requestData.apiName))
		{
			DebugMenu.LogError("Error: ApiRequest - API名が設定されていません");
			yield break;
		}
		
		//--------------------------
		needEmptyRequest = false;
		bool cryptFlag = false;

		// Only this one API name switches both the request and the reply to encryption.
		if(requestData.apiName == "enc_test_2_api")
		{
			cryptFlag = true;
		}

		var postDataMap = new Dictionary<string, object>();
	
		string nsid = string.Empty;
		// A stored id that is empty or "0" is sent as an empty nsid, both in the body and in the
		// ns query parameter.
		if( string.IsNullOrEmpty(PlayerPrefs.GetString("dlap_uid")) || 
			PlayerPrefs.GetString("dlap_uid") == "0")
		{
			nsid = string.Empty;
		}
		else
		{
			nsid = PlayerPrefs.GetString("dlap_uid");
		}
		postDataMap["nsid"]				= nsid;
		
		postDataMap["device_uid"]		= PlayerPrefs.GetString("device_unique_id");
		
		postDataMap["pfid"]             = PlatformPlugin.GetPlatformID();
		
		postDataMap["appli_version"]    = PlatformPlugin.GetAppliVersion();
		
		postDataMap["pu_key"] = VLinkPlugin.GetUniqueID();


		// 各リクエストデータをマージ.
		foreach( RequestKeyAndParamSet key_and_paramset in requestData.keyAndParamSet)
		{
			// Common keys are written first, so a parameter object with a field of the same name,
			// such as nsid, is logged as a duplicate and that field is dropped; keyed entries
			// instead overwrite any value already present. Example: an object with public fields
			// id = 5 and name = "a" adds id and name to the map.
			if(string.IsNullOrEmpty(key_and_paramset.key))
			{
				// Object内のフィールドを全部postDataMap.に格納する

				// パラメータをmapに入れる.
				if (key_and_paramset.paramSet != null)
				{
					// Only public instance fields are read; properties are not included.
					FieldInfo[] fields = key_and_paramset.paramSet.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
					foreach (FieldInfo field in fields)
					{
						if( ! postDataMap.ContainsKey(field.Name) )
						{
							postDataMap[field.Name] = field.GetValue(key_and_paramset.paramSet);
						}
						else
						{
							DebugMenu.LogError("Error: ApiRequest - POSTデータが重複しています（キー：" + field.Name + "）");
						}
					}
				}
			}
			else
			{
				// キーをという名前のキーに paramSetを入れる.
				postDataMap[key_and_paramset.key]		= key_and_paramset.paramSet;
			}

		}

		string url = "https://api.game.example/" + requestData.apiName + ".php";
		url = string.Format("{0}?{1}={2}&{3}={4}", url, "ns", nsid, "pfid", PlatformPlugin.GetPlatformID());

		// isRetry is the value posted as is_retry and stays 1 once any retry was asked for;
		// IsRetry drives the loop and is cleared at the start of each attempt.
		int isRetry = 0;
		bool IsRetry = false;
		
		// Handed to every ReceiveEvent; ReceiveEvent.Retry invokes it, so a handler has to call
		// Retry while it runs for the loop to go round again.
		System.Action cb = () => 
		{
			isRetry = 1;
			IsRetry = true;
		};

		if(RequestStarted != null)
		{
			RequestStarted();
		}

		// Dummy mode reads a local JSON resource named after the API instead of calling the
		// server, applies user, system, popup and menu data without checking result, and raises
		// the same events, with a 0.1 second wait in place of network time.
		if(UseDummyJsonFlag)
		{
			do
			{
				IsRetry = false;
				
				string dummyJsonPath			= "DummyJson/" + requestData.apiName;
				TextAsset dummyJsonTextAsset	= Resources.Load(dummyJsonPath) as TextAsset;	// ダミーJSON.

				TextAsset tmpjson = GameObject.Instantiate(dummyJsonTextAsset) as TextAsset;

				// The same empty-array replacement as the live reply path is applied before
				// parsing.
				ServerResult dummyServerRes = TryGetServerResult(tmpjson.text.Replace("[]", "null"));
				yield return new WaitForSeconds(0.1f);

				ReceiveEvent e;
				if (dummyServerRes != null)
				{
					SingletonBehaviour<GlobalData>.Instance.apiCommon.InitUserWithJson(dummyServerRes.user);
					SingletonBehaviour<GlobalData>.Instance.apiCommon.InitSystemWithJson(dummyServerRes.system);
					SingletonBehaviour<GlobalData>.Instance.apiCommon.InitPopupWithJson(dummyServerRes.popup);
					SingletonBehaviour<GlobalData>.Instance.apiCommon.InitMenuWithJson(dummyServerRes.menu);
					e = new ReceiveEvent(requestData, dummyServerRes, cb);
				}
				else
				{
					e = new ReceiveEvent("ダミーJSONがパースできませんでした。\n正しいJSONかどうか確認してください。", cb);
				}

				if(ResultReceived != null)
				{
					// Stepping each handler's coroutine separately and forwarding its yields means
					// the next handler starts only after the previous one has finished.
					foreach (System.Func<ReceiveEvent, IEnumerator> del in ResultReceived.GetInvocationList())
					{
						IEnumerator it = del(e);
						while(it.MoveNext())
						{
							yield return it.Current;
						}
					}
				}
			}

			while(IsRetry);

			requestData = null;
			yield break;
		}

		//--------------------------
		// POST データの生成.
		string 		postStr		= null;
		byte[]		postData	= null;

		do
		{
			// Rebuilding the body on every attempt is what lets a retry carry is_retry = 1.
			UpdatePostData(postDataMap, isRetry, cryptFlag, out postStr, out postData);
			requestData.postStr = postStr;

			IsRetry = false;
			WWW www = null;
			
			DebugMenu.Log("URL:" + url);
			DebugMenu.Log("POST:" + postStr);
	
			// The closure stores each created WWW in www, so after the send loop www holds the
			// last one created and its text or error is read below.
			System.Func<WWW> sendReq = () =>
			{
				www = new WWW(url, postData);
				
				return www;
			};

			// Sends with the 8 second timeout and a single try.
			IEnumerator it = RequestExtension.WithTimoutAndTries(sendReq, getTimeout(), TRIES);
			while(it.MoveNext())
			{
				yield return it.Current;
			}

			RequestExtension.Result reqResult = RequestExtension.GetResult(it);
			ReceiveEvent rev;
			if(reqResult == RequestExtension.Result.OK)
			{
				string receiveText = null;

				if(cryptFlag)
				{
					receiveText = Crypt.DecryptBase64AES(www.text);
				}
				else
				{
					receiveText = www.text;
				}

				receiveText = receiveText.Replace("[]", "null");// デフォルトではDictionaryに対応していないので空の配列(配列は","区切りになるので[と]をつなげて書いた文字列)が来た場合はnullに置き換える.

				bool isValidJson	= false;

				ServerResult serverRes = TryGetServerResult(receiveText);

				if (serverRes != null)
				{
					if(serverRes.result)
					{
						// アプリチェックAPIの場合はシステムデータだけ更新する(ユーザーデータとか消失する).
						if (requestData.apiName == "appli_check_api")
						{
							// Validity here comes from the system data alone; in the branch below
							// both user and system must apply, while the popup and menu results
							// are ignored.
							isValidJson = SingletonBehaviour<GlobalData>.Instance.apiCommon.InitSystemWithJson(serverRes.system);
						}
						else
						{
							isValidJson = SingletonBehaviour<GlobalData>.Instance.apiCommon.InitUserWithJson(serverRes.user);
							isValidJson = isValidJson && SingletonBehaviour<GlobalData>.Instance.apiCommon.InitSystemWithJson(serverRes.system);
							SingletonBehaviour<GlobalData>.Instance.apiCommon.InitPopupWithJson(serverRes.popup);
							SingletonBehaviour<GlobalData>.Instance.apiCommon.InitMenuWithJson(serverRes.menu);

							// JSONが正常にパースされ、必要な情報を取得されたら、
							// BP回復のローカルプッシュを更新
							if( string.Empty.Equals( PlayerPrefs.GetString("bp_recovery_push") ) )
							{
								PlayerPrefs.SetString( "bp_recovery_push", "true" );
							}
							if( PlayerPrefs.GetString("bp_recovery_push").Equals("true") )
							{
								// The earlier notification with the fixed id is cancelled first
								// and a new one is reserved only when the recovery time is
								// nonzero.
								DataHolder.UserEntity user = SingletonBehaviour<GlobalData>.Instance.apiCommon.GetUserData();
								//一旦貼ったプッシュを削除
								PlatformPlugin.CancelLocalPush(LOCAL_PUSH_UNIQUE_BP_RECOVERY);
								//プッシュを登録
								if( user.max_battle_stamina_recovery_time != 0 )
								{
									PlatformPlugin.ReserveLocalPush( 
										SingletonBehaviour<ExternalTextController>.Instance.GetText("local_push_label_recovery_bp"), 
										user.max_battle_stamina_recovery_time, 
										LOCAL_PUSH_UNIQUE_BP_RECOVERY
									);
								}
							}
						}
					}
					else
					{
						// サーバ側のエラーコードをもらえたので、正常な処理と判断.
						isValidJson = true;
					}
				}

				// A reply that did not parse, or whose required data failed to apply, is reported
				// with the invalid-JSON text and no response data.
				if (isValidJson)
				{
					rev = new ReceiveEvent(requestData, serverRes, cb);
				}
				else
				{
					rev = new ReceiveEvent(SingletonBehaviour<ExternalTextController>.Instance.GetText("common_label_error_detail_invalid_json"), cb);
				}

			}
			else if(reqResult == RequestExtension.Result.Timeout)
			{
				rev = new ReceiveEvent(SingletonBehaviour<ExternalTextController>.Instance.GetText("common_label_error_detail_timeout"), cb);
			}
			else
			{
				// A transport failure that carries WWW's own error text passes it on; otherwise a
				// localized generic message is used.
				if (www.error != null)
				{
					rev = new ReceiveEvent(www.error, cb);
				}
				else
				{
					rev = new ReceiveEvent(SingletonBehaviour<ExternalTextController>.Instance.GetText("common_label_error_detail_other"), cb);
				}
			}

			if(ResultReceived != null)
			{
				foreach (System.Func<ReceiveEvent, IEnumerator> del in ResultReceived.GetInvocationList())
				{
					it = del(rev);
					while(it.MoveNext())
					{
						yield return it.Current;
					}

				}
			}
		}
		while(IsRetry);
		
		// Clearing the batch lets the next AddPreRequest start a fresh request.
		requestData = null;
	}


	//-------------------------------------------------------------
	// プライベート関数.
	private ServerResult TryGetServerResult(string receiveText)
	{
		try
		{
			ServerResult serverRes = JsonMapper.ToObject<ServerResult>(receiveText);
			// The typed read leaves an empty object in a JsonData field without a type, which writes
			// out as nothing; the plain read keeps the data's empty objects and lists as they came.
			JsonMapper.ToObject(receiveText).TryGetValue("data", out serverRes.data);
			return serverRes;
		}
		catch (Exception)
		{
			return null;
		}
	}
		
	
	/// <summary>
	/// Applies each section only when the reply contains it.
	/// </summary>
	private void UpdateAPIGlobalData(ServerResult serverRes)
	{
		// ユーザデータ.
		if (serverRes.user != null)
		{
			SingletonBehaviour<GlobalData>.Instance.apiCommon.InitUserWithJson(serverRes.user);
		}

		// システムデータ.
		if (serverRes.system != null)
		{
			SingletonBehaviour<GlobalData>.Instance.apiCommon.InitSystemWithJson(serverRes.system);
		}
		
		// ポップアップデータ.
		if( serverRes.popup != null )
		{
			SingletonBehaviour<GlobalData>.Instance.apiCommon.InitPopupWithJson(serverRes.popup);
		}
		
		// メニューデータ.
		if( serverRes.menu != null )
		{
			SingletonBehaviour<GlobalData>.Instance.apiCommon.InitMenuWithJson(serverRes.menu);
		}
	}

	/// <summary>
	/// Given to ResultReceived handlers: Success follows the server's result flag, ErrorCode and
	/// ErrorText carry the server error or a transport message, and ResponseData is null for
	/// transport and parse failures.
	/// </summary>
	public struct ReceiveEvent
	{
		public enum State
		{
			Succeeded = 0,
			Failed = 1
		}

		State status;
		int errorCode;
		string errorBody;
		Response response;
		System.Action retryCallback;

		/// <summary>
		/// Transport or parse failure: status Failed, error code 0, no response.
		/// </summary>
		public ReceiveEvent(string errorBody, System.Action retryCallback = null)
		{
			this.status = State.Failed;
			this.errorCode = 0;
			this.errorBody = errorBody;
			response = null;
			this.retryCallback = retryCallback;
		}

		/// <summary>
		/// ErrorCode stays 0 and ErrorText null when the reply has no error block; result false
		/// without an error block still gives Failed.
		/// </summary>
		public ReceiveEvent(ApiRequest.RequestData request, ApiRequest.ServerResult result, System.Action retryCallback = null)
		{
			status = result.result ? State.Succeeded : State.Failed;
			errorCode = 0;
			errorBody = null;
			if (result.error != null)
			{
				errorCode = result.error.error_status;
				if (result.error.error_message != null) {
					errorBody = result.error.error_message;
				}
			}

			this.retryCallback = retryCallback;

			response = new Response();
			response.requestData = request;
			response.data = result.data;
		}

		public State Status { get { return status; } }
		public string ErrorText { get { return errorBody; } }
		public int ErrorCode { get { return errorCode; } }
		public Response ResponseData { get { return response; } }
		public bool Success { get { return (status == State.Succeeded); } }
	
		/// <summary>
		/// Does nothing when the event was built without a callback.
		/// </summary>
		public void Retry()
		{
			if(retryCallback != null)
			{
				retryCallback();
			}
		}
	}

	public event System.Action RequestStarted;
	/// <summary>
	/// Handlers are coroutines; SendRequests runs them one after another and waits on each.
	/// </summary>
	public event System.Func<ReceiveEvent, IEnumerator> ResultReceived;


	//----
	private String		getParam;		// GETパラメータ.
	/// <summary>
	/// Built up by AddPreRequest calls and set back to null after SendRequests finishes.
	/// </summary>
	private RequestData	requestData;	// リクエストデータ.
	/// <summary>
	/// Set by the parameterless AddPreRequest and cleared when SendRequests starts.
	/// </summary>
	private bool needEmptyRequest;

	/// <summary>
	/// Seconds per request, read through getTimeout.
	/// </summary>
	private const float TIMEOUT = 8f;
	private const int TRIES = 1;
	private const int LOCAL_PUSH_UNIQUE_BP_RECOVERY = 2;
	
	public static float getTimeout()
	{
		return TIMEOUT;
	}

}
