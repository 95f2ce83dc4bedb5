/*
 * Save state of a wrapped model, as ElvoriaGameObject keeps and reports it (OnStateChanged). No
 * value is named by the code, so only the default exists.
 */
public enum State
{
}
