/*
 * Shows a confirmation pop-up for a menu action and runs that action only if the player confirms.
 * Open records the requested action and sets the matching localized prompt. Confirm then
 * dispatches on that stored action to GameUI, so Open must come first. Both Cancel and Confirm
 * close the pop-up through the animator's "Open" flag.
 */
using BRADEVIO.Localizations;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPopUp : MonoBehaviour
{
  public Text confirmLabel;
  public Animator popUpAnimator;
  public GameUI gameUI;
  /// <summary>
  /// Shared between Open and Confirm; while it is still NONE, Confirm only closes the pop-up and
  /// calls nothing on gameUI.
  /// </summary>
  private ConfirmType currentType = ConfirmType.NONE;

  /// <summary>
  /// Takes an int so it can be wired to UI events; the value is cast to ConfirmType, and a value no
  /// case matches leaves the label text as it was.
  /// </summary>
  public void Open(int type)
  {
    popUpAnimator.SetBool("Open", true);
    currentType = (ConfirmType)type;

    switch(currentType)
    {
      case ConfirmType.SAVE:
        confirmLabel.text = "¿Sobreescribir el juego salvado?".To("menu_overrideSaveGameMsg");
        break;
      case ConfirmType.LOAD:
        confirmLabel.text = "¿Cargar el último juego guardado?".To("menu_loadSaveGameMsg");
        break;
      case ConfirmType.RESTART:
        confirmLabel.text = "¿Reiniciar el juego?\nAdvertencia: se perderán los datos salvados.".To("menu_resetSaveGameMsg");
        break;
      case ConfirmType.EXIT:
        confirmLabel.text = "¿Salir del juego?".To("menu_quitGameMsg");
        break;
      case ConfirmType.CHANGE_LANG:
        confirmLabel.text = "¿Cambiar lenguaje?\nAdvertencia: se cargará el último juego salvado.".To("menu_changeLanguageMsg");
        break;
    }
  }

  public void Cancel()
  {
    popUpAnimator.SetBool("Open", false);
    // Runs for every action type, not just CHANGE_LANG, so the language drop-down is reset on any
    // cancel.
    gameUI.ResetLanguageDropDown();
  }

  public void Confirm()
  {
    popUpAnimator.SetBool("Open", false);
    switch(currentType)
    {
      case ConfirmType.SAVE:
        // SAVE is the only action that also hides the menu after running.
        gameUI.Save();
        gameUI.HideMenu();
        break;
      case ConfirmType.LOAD:
        gameUI.Load();
        break;
      case ConfirmType.RESTART:
        gameUI.Reset();
        break;
      case ConfirmType.EXIT:
        gameUI.Quit();
        break;
      case ConfirmType.CHANGE_LANG:
        gameUI.ChangeLanguage();
        break;
    }
  }
}
