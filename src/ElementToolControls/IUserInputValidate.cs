namespace ValleTia.ElementToolControls
{
    /// <summary>Raised when the user's input should be validated again.</summary>
    internal delegate void UserInputEventHandler();

    /// <summary>A grid model that tells its listeners when the user has changed a value.</summary>
    internal interface IUserInputValidate
    {
        event UserInputEventHandler UserInputEvent;
        void ValidateUserInput();
    }
}
