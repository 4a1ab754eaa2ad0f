/*
 * Separates four sources: the tree or the list, each for the online or the security view.
 */
namespace GalmeRen.Core.Models;

public enum ClipboardGuiSource
{
    OnlineTree,
    OnlineList,
    SecurityTree,
    SecurityList,
}
