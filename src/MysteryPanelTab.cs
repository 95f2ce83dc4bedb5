/*
 * Page of the mystery panel: the box page, the list of collections, or one collection's content.
 * NONE means "the view model's current page".
 */
public enum MysteryPanelTab
{
    NONE,
    BOX,
    COLLECTION,
    COLLECTION_CONTENT,
}
