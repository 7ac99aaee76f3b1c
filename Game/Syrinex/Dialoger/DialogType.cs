/*
 * Enum separating plain informational dialogs from dialogs that present options.
 */
namespace Syrinex.Dialoger {

  public enum DialogType {
    Info, Option
  }

}
