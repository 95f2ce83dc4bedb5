/*
 * Tag of a wrapped model, kept in its ExtraData. A fresh ExtraData has none; rugs and wall
 * stickers get their own shaders and a generated quad mesh (ElvoriaGameObject.CreateMeshTagList).
 */
public enum ElvoriaGameObjectTag
{
    none,
    rug,
    wallstickers
}
