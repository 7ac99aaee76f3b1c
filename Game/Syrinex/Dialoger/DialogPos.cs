/*
 * Enum listing six placement options for a dialog, including corner and hover-top spots.
 */
namespace Syrinex.Dialoger {

  public enum DialogPos {
    Top, Left, Right, LeftCorner, RightCorner, HoverTop
  }

}
