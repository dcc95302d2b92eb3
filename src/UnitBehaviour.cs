using UnityEngine;

/// <summary>
/// Scene part driven by SceneController. It receives the shared request, is disabled while requests
/// are out, and OnRequestCompleted is called once the results are handled.
/// </summary>
public class UnitBehaviour : MonoBehaviour
{
  protected ApiRequest defaultApiRequest;

  // SceneController will call it before starting requests
  public void SetDefaultApiRequest (ApiRequest apiRequest)
  {
    defaultApiRequest = apiRequest;
  }

  protected virtual void Awake()
  {

  }

  protected virtual void Start()
  {

  }

  protected virtual void OnDestroy()
  {
  }

  protected virtual void Update()
  {
  }

  protected virtual void LateUpdate()
  {

  }

  // SceneControllerがSendRequestする前にこの
  // メソッドを呼びます。
  public virtual void PreRequest (ApiRequest request)
  {

  }

  // SceneController internal data Initialize
  // due to reset texts or images for the new scene
  public virtual void OnRequestCompleted()
  {

  }

  protected virtual void OnEnable()
  {
  }

  protected virtual void OnDisable()
  {
  }
}
