/*
 * Four enums name the game's input functions, physical pad buttons, stick and d-pad axes, and
 * button prompt styles. They are only declared here, and nothing links one to another.
 */
namespace SteelAssaultCs.Controls
{
    /*
     * This is the list of functions and their representative buttons.
     */
    public enum Controller
    {
        UP,
        DOWN,
        LEFT,
        RIGHT,
        A,
        B,
        C,
        START,
        /// <summary>
        /// COUNT equals 8, the number of functions above it, since UP starts at 0.
        /// </summary>
        COUNT
    }

    public enum ControllerButton
    {
        /// <summary>
        /// Setting INVALID to -1 makes A start at 0, so no real button shares its value.
        /// </summary>
        INVALID = -1,
        A,
        B,
        X,
        Y,
        BACK,
        GUIDE,
        START,
        LEFT_STICK,
        RIGHT_STICK,
        LEFT_SHOULDER,
        RIGHT_SHOULDER,
        LEFT_TRIGGER,
        RIGHT_TRIGGER
    }

    public enum ControllerAxis
    {
        LEFT,
        RIGHT,
        DPAD
    }

    public enum PromptType
    {
        GENERIC_360,
        XBONE,
        PS4,
        PS1,
        SWITCH
    }
}
