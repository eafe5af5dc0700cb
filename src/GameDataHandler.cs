using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameDataHandler : MonoBehaviour
{
    #region Fields
    public static bool LoadFromSaveState = false;
    private string DATA_PATH;
    private string SAVE_STATE_PATH;
    #endregion

    #region Methods
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        DATA_PATH = "Data" + Path.DirectorySeparatorChar + "NewGameData.json";
        SAVE_STATE_PATH = Application.persistentDataPath + Path.DirectorySeparatorChar
                          + "SaveStates" + Path.DirectorySeparatorChar + "SaveState.json";
        Load(true);
    }

    public void Save()
    {
        var dirPath = Path.GetDirectoryName(SAVE_STATE_PATH);
        Directory.CreateDirectory(dirPath);
        var sw = new StreamWriter(SAVE_STATE_PATH);
        sw.Write(DataControl.DB.Save());
        sw.Close();
    }

    public void Load(bool firstLoad = false)
    {
        var path = LoadFromSaveState ? SAVE_STATE_PATH : DATA_PATH;
        var tempData = string.Empty;
        if (path == SAVE_STATE_PATH && File.Exists(path))
        {
            var sr = new StreamReader(path);
            tempData = sr.ReadToEnd();
            sr.Close();
        }
        else
        {
            tempData = StreamingAccess.GetText(DATA_PATH);
        }
        DataControl.DB.Load(tempData);

        // Esto evita que se reinicien scripts
        if (!firstLoad) // Si no es la primera vez que cargamos, es decir, venimos de un reinicio
        {
            // Destruirse antes de recargar. Destruirá al resto de hijos también
            // Si se espera con WaitForEndOfFrame a que se recargue antes de borrarse,
            // saltan errores porque algunos objetos están eliminados
            foreach (var go in FindObjectsOfType<GameObject>())
            {
                if (go != gameObject) Destroy(go);
            }
            SceneManager.LoadScene("GameStart");
        }
    }

    public void Reset()
    {
        if (HasSaveState()) File.Delete(SAVE_STATE_PATH);
    }

    public bool HasSaveState()
    {
        return File.Exists(SAVE_STATE_PATH);
    }
    #endregion
}
