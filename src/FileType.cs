/*
 * Kind of file an ElvoriaGameObject was wrapped from, by its extension: fbx, fgo, png (and jpg),
 * anything else UNKNOWN.
 */
public enum FileType
{
    UNKNOWN,
    FBX,
    FGO,
    PNG
}
