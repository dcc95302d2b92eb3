/*
 * Downloads one file with Unity's WWW and saves its bytes at a local path, and offers static
 * helpers that read, classify and delete local files. StartDownload refuses to run while a
 * previous download is pending, clears the flags and starts a coroutine that polls progress, stops
 * waiting after about ten seconds, rejects errors, empty bodies and JSON replies whose result is
 * 1, then writes the file. Callers poll isDone, isError, isErrorStatus and getProgress. The done
 * flag turns true only after the write step has finished, so the error flag is final once isDone
 * returns true.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using LitJson;

public class EvrelioDataDownloader : MonoBehaviour {

  // エラーステイトメント種類
  public enum ErrorStatusType {
    DEFAULT           = 0,		// 通常
    DOWNLOAD_ERROR    = 1,		// ダウンロードエラー
    WRITING_ERROR     = 2,		// 書き込みエラー(容量不足等)
    FILE_OPERATION_ERROR    = 3,		  // ファイル操作エラー
  };

  // ステータスデータ
  private struct ServerResultData {
    public int    result;
    public string message;
  }

  // ダウンロード終了フラグ
  private bool _isDownloadDoneFlag = true;

  // ダウンロード・書き込みにエラーが発生したフラグ
  private bool _isDownloadErrorFlag = false;

  // 進捗度
  private float _progress = 0f;

  public ErrorStatusType _ErrorStatus;

  /// <summary>
  /// ダウンロード処理（開始）
  /// </summary>
  /// <param name="filePath">ローカルファイルのパス</param>
  /// <param name="requestUrl">リクエスト時のURL</param>
  public void StartDownload(string filePath, string requestUrl) {

    // 既に処理が開始中なら何もしない
    if(!isDone()) {
      Debug.LogError("Download Failed:前回の処理が完了していません.");
      return;
    }

    // 1度目だけ実行時に操作
    _isDownloadErrorFlag = false;
    // Cleared before the coroutine starts, so a second call in the same frame is rejected by the
    // isDone check above.
    _isDownloadDoneFlag = false;

    // 「filePath」にファイルが存在すれば「更新」無ければ「新規作成」
    bool updateFlag = false;
    // An existing file is replaced through a temporary copy; a missing one is written directly,
    // creating its folder if needed.
    if(File.Exists(filePath)) {
      updateFlag = true;
    }

    // ダウンロードし、ファイルを更新する
    StartCoroutine(startWWWAccess(filePath, requestUrl, updateFlag));
  }
  
  // WWWアクセス(非同期)
  private IEnumerator startWWWAccess(string filePath, string requestUrl, bool updateFlag) {

    _progress = 0f;
    WWW www = new WWW(requestUrl);
    yield return null;

    // Elapsed time sums Time.deltaTime once per frame, so after 10 seconds of frames the loop
    // stops waiting and the request counts as failed below, because isDone is still false.
    float elapsedTime = 0f;
    while(!www.isDone) {

      // 進捗度を設定
      _progress = www.progress;
  
      elapsedTime += Time.deltaTime;
      if(elapsedTime >= 10f) {
        break;
      }
      yield return null;
    }

    // 進捗度を設定
    _progress = www.progress;

    // リクエストのリザルトコードが成功ステータスではなかった場合
    bool resultNotFound = false;
    try {
      // A reply that maps to a result of 1 counts as a failure; a body that is not this JSON shape
      // throws and is treated as not failed, so plain file data passes this check.
      ServerResultData serverData = JsonMapper.ToObject<ServerResultData>(www.text);
      resultNotFound = (serverData.result == 1) ? true : false;
    }
    catch {
      resultNotFound = false;
    }

    // ダウンロードに失敗していた場合は、エラー終了とする
    if(!www.isDone || !string.IsNullOrEmpty(www.error) || www.bytes.Length <= 0 || resultNotFound) {
      // Failure sets both flags and DOWNLOAD_ERROR and leaves any existing local file untouched,
      // since neither write method runs.
      Debug.LogError("Download Failed:" + www.error);
      Debug.LogError("Access URL:" + requestUrl);
      Debug.LogError("Bytes Size:" + www.bytes.Length);

      _isDownloadDoneFlag  = true;
      _isDownloadErrorFlag = true;

      _ErrorStatus = ErrorStatusType.DOWNLOAD_ERROR;
      yield break;
    }

    if(updateFlag) {
      UpdateFile(filePath,www.bytes);
    }
    else {
      CreateFile(filePath,www.bytes);
    }

    _isDownloadDoneFlag  = true;
    yield break;
  }
  
  // 新規保存(同期)
  private void CreateFile(string filePath, byte[] bytes) {
    // On any exception the partly written file is deleted and the error flag and WRITING_ERROR are
    // set; the done flag is set by the coroutine afterwards.
    string localDir = Path.GetDirectoryName(filePath);

    try {
      // 指定フォルダが無ければ作成する
      if(!Directory.Exists(localDir)) {
        Directory.CreateDirectory(localDir);
      }

      // 指定ファイルに「bytes」のデータを保存する
      File.WriteAllBytes(filePath, bytes);
    }
    catch {
      Debug.LogError("CreateFile Failed:\n" + filePath + "[" + bytes.Length + "]" );
      _isDownloadErrorFlag = true;

      _ErrorStatus = ErrorStatusType.WRITING_ERROR;

      // 中断された書き込みデータは破棄
      if(File.Exists(filePath)) {
        File.Delete(filePath);
      }
    }
  }
  
  // 上書き保存(同期)
  private void UpdateFile(string filePath, byte[] bytes) {

    // 書き込み最中にユーザー側プログラムがファイルを不完全な状態で扱わないように
    // 一旦一時ファイルに書き込んだ後に置き換え処理を行う
    string tempFilePath = filePath + ".tmp";
    // If the temporary write fails, the original file is left as it was and the swap below is
    // skipped.
    try {
      File.WriteAllBytes(tempFilePath, bytes);
    }
    catch {
      Debug.LogError("UpdateFile Failed");
      _isDownloadErrorFlag = true;

      _ErrorStatus = ErrorStatusType.WRITING_ERROR;

      // 中断された書き込みデータは破棄
      if(File.Exists(tempFilePath)) {
        File.Delete(tempFilePath);
      }

      return;
    }

    // 保存完了したら置き換え
    try {
      // The original is deleted before the move because File.Move throws when the destination
      // already exists.
      File.Delete(filePath);
      File.Move(tempFilePath, filePath);
    }
    catch {
      Debug.LogError("UpdateFile Failed");
      _isDownloadErrorFlag = true;

      // 置き換え時にエラーが発生した
      _ErrorStatus = ErrorStatusType.FILE_OPERATION_ERROR;

      // After a failed swap, the file at filePath is removed where possible, so it has to be downloaded again.
      try {
        if(File.Exists(filePath)) {
          File.Delete(filePath);
        }
      }
      catch {
      }
    }
  }

  // ダウンロードが完了しているかどうかを取得する
  public bool isDone() {
    return _isDownloadDoneFlag;
  }

  // エラー状態かどうかを取得する
  public bool isError() {
    return _isDownloadErrorFlag;
  }

  // エラーステイトメントを取得
  public int isErrorStatus() {
    // Returns the enum's number, 0 to 3; for example WRITING_ERROR gives 2.
    return Convert.ToInt16(_ErrorStatus);
  }

  /// <summary>
  /// 進行度を取得する
  /// </summary>
  public float getProgress() {
    return _progress;
  }



  /// <summary>
  /// ローカルデータをすべて削除する
  /// </summary>
  public static void DeleteAllLocalData() {

    // Removes the whole persistent data folder with everything under it; nothing happens if it is
    // missing.
    if(Directory.Exists(PlatformPlugin.GetPersistentDataPath())) {
      Directory.Delete(PlatformPlugin.GetPersistentDataPath(),true);
    }
  }

  /// <summary>
  /// ローカルデータを削除する
  /// </summary>
  public static void DeleteData(string filePath) {

    if(File.Exists(filePath)) {
      File.Delete(filePath);
    }
  }

  /// <summary>
  /// ローカルのデータを削除する
  /// ファイル・フォルダを判別し、処理を行う
  /// </summary>
  /// <param name="filePath">中身を削除したいパス</param>
  public static int DeletePathData(string filePath) {

    // Returns 1 when a file, or a folder with its contents, was deleted, and 0 when nothing exists
    // at the path or the delete threw.
    int ret = 0;

    try {
      switch(GetSystemFileType(filePath)) {
      // ファイル削除
      case SystemFileType.FILE:
        File.Delete(filePath);
        ret = 1;
        break;
        // フォルダ削除
      case SystemFileType.DIRECTORY:
        Directory.Delete(filePath, true);
        ret = 1;
        break;
      default:
        break;
      }
    }
    catch {
      ret = 0;
      return ret;
    }

    return ret;
  }

  // システムファイルの種類
  public enum SystemFileType {
    FILE,       // ファイル
    DIRECTORY,  // ディレクトリ
    NONE,       // ファイル・ディレクトリ共になし
  };
  
  /// <summary>
  /// ファイルパスを指定し、システムファイルの種類を取得する
  /// </summary>
  /// <param name="filePath">パス</param>
  public static SystemFileType GetSystemFileType(string filePath) {

    // The file check comes first, so a path is reported as FILE before DIRECTORY is considered.
    if(File.Exists(filePath)) {
      return SystemFileType.FILE;
    }
    if(Directory.Exists(filePath)) {
      return SystemFileType.DIRECTORY;
    }

    return SystemFileType.NONE;
  }

  /// <summary>
  /// ローカルの特定テキストを読み込む
  /// </summary>
  /// <param name="filePath">アクセスしたいパスを記入する</param>
  /// <returns>ローカルのデータ</returns>
  public static byte[] ReadLocalData(string filePath) {

    // Returns null both when the file is missing and when reading throws, so callers cannot tell
    // these cases apart.
    if(File.Exists(filePath)) {
      try {
        return File.ReadAllBytes(filePath);
      }
      catch {
        return null;
      }
    }

    return null;
  }
}
