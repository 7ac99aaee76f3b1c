/*
 * Enum giving two horizontal alignment choices for dialogs: Left or Center.
 */
namespace Syrinex.Dialoger {

  public enum DialogAlign {
    Left, Center
  }

}
