/*
 * How ElvoriaGameObject.AdjustCollider/AdjustSize fit a box to the model: to whole grid squares
 * one unit high, to the model's bounds standing on the floor, or tightly to the bounds.
 */
public enum ColliderAdjustType
{
    FIT_TO_GRID,
    FIT_TO_MODEL,
    FIT_TO_MODEL_TIGHT
}
