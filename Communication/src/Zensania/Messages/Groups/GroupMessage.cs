/*
 * Base for group messages: it sets the outer type to GroupMessage and reports the subtype name as
 * Type. Unlike SysconMessage, subclasses write the subtype byte into their own payload.
 */
namespace Communication.Zensania.Messages.Groups
{
  public abstract class GroupMessage : ZensaniaMessage
  {
    public GroupMessage(Destination d)
      : base(d)
    {
    }

    protected abstract GroupMessageType SubType { get; }

    protected override ZensaniaMessageType MessageType => ZensaniaMessageType.GroupMessage;

    public override string Type => this.SubType.ToString();
  }
}
