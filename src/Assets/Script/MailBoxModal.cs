/// <summary>
/// A modal that exposes its MailBoxModalContainer through one public field.
/// </summary>
public class MailBoxModal : IModal
{
    public MailBoxModalContainer container;
}
