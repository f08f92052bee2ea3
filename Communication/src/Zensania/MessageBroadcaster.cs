/*
 * Fans out IMessage values to handlers attached to one event. Each Subscribe method returns an
 * Action that detaches exactly the handler it added. The filtered variants wrap the handler in a
 * lambda that checks the message Type string first. Publish calls the handlers synchronously and
 * does nothing when none are attached.
 */
using System;
using System.Collections.Generic;

namespace Communication.Zensania
{
    public class MessageBroadcaster
    {
        List<Action<IMessage>> subscribers = new List<Action<IMessage>>();

        public event Action<IMessage> OnEvent;

        public Action Subscribe(Action<IMessage> action)
        {
            OnEvent += action;

            return () => OnEvent -= action;
        }

        public Action SubscribeTo<T>(string messageType, Action<T> action)
            where T : class, IMessage
        {
            // The message is passed with an as-cast, so a Type match on a different class delivers
            // null to the action.
            Action<IMessage> func = msg =>
            {
                if (msg.Type == messageType)
                    action(msg as T);
            };

            OnEvent += func;

            return () => OnEvent -= func;
        }

        public Action SubscribeToZensania<T>(string messageType, Action<T> action)
            where T : ZensaniaMessage
        {
            Action<IMessage> func = msg =>
            {
                if (msg.Type == "zensania")
                {
                    // Any message whose Type is "zensania" must be an ZensaniaBusMessage, or this cast
                    // throws.
                    var zensaniaMessage = ((ZensaniaBusMessage)msg).Payload;

                    if (zensaniaMessage.Type == messageType)
                        action(zensaniaMessage as T);
                }
            };

            OnEvent += func;

            return () => OnEvent -= func;
        }

        public void Publish(IMessage msg)
        {
            OnEvent?.Invoke(msg);
        }
    }
}
