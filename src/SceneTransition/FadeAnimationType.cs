/*
 * Defines four named fade modes for a scene transition, numbered from zero in the order they are
 * declared.
 */
namespace SceneTransition
{
    public enum FadeAnimationType
    {
        NONE,
        SAME,
        FADE_BLACK,
        IMMEDIATE,
    }
}
