/// <summary>
/// IModal subtype that declares no members of its own.
/// </summary>
public class FormModal : IModal {

}
