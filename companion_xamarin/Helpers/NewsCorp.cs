/*
 * Wraps Xamarin.Forms MessagingCenter in one shared hub, so pages and services can exchange device
 * events without holding references to each other. Each nested class is a message payload. Its
 * Post, Subscribe and Unsubscribe forward to the generic methods on Instance. The payload type
 * sets both the message key (its simple type name) and the argument type that MessagingCenter
 * matches on. Every message is sent with Instance as the sender, so subscriptions are made against
 * NewsCorp as the sender type.
 */
using System;
using Xamarin.Forms;

namespace companion_xamarin.Helpers
{
    public class NewsCorp
    {
        /// <summary>
        /// Shared hub used by all the nested message classes. The protected constructor leaves this
        /// field as the usual way in, and Post always sends with this object as the MessagingCenter
        /// sender.
        /// </summary>
        public static NewsCorp Instance = new NewsCorp();

        protected NewsCorp()
        {
        }

        /// <summary>
        /// The key is the simple name of the message's runtime type, while Subscribe keys on
        /// typeof(TMessage).Name. A subclass instance posted here would therefore carry its own
        /// name and miss subscribers of the base type. MessagingCenter receives Instance as the
        /// sender, not the sender argument. A null message throws on GetType before anything is
        /// sent.
        /// </summary>
        public void Post<TMessage>(object sender, TMessage message)
        {
            MessagingCenter.Send(Instance, message.GetType().Name, message);
        }

        public void Subscribe<TMessage>(object subscriber, Action<TMessage> action)
        {
            // The wrapper drops the NewsCorp sender that MessagingCenter passes in, so handlers
            // see only the payload. Key and generic arguments must match Post's call for delivery.
            // For DeviceArrival these are the key "DeviceArrival", sender type NewsCorp and
            // argument type DeviceArrival.
            MessagingCenter.Subscribe<NewsCorp, TMessage>(subscriber, typeof(TMessage).Name, (nc, msg) => {
                action(msg);
            });
        }

        public void Unsubscribe<TMessage>(object subscriber)
        {
            // Removes this subscriber's handler using the same name key and sender type as
            // Subscribe. It must be called with the same type argument that was used to subscribe.
            MessagingCenter.Unsubscribe<NewsCorp, TMessage>(subscriber, typeof(TMessage).Name);
        }

        public class DeviceArrival
        {
            public string DeviceName;
            public int BatteryLevel;
            public string BluetoothAddress;
            public int DeviceType;
            public string DeviceGuid;

            /// <summary>
            /// An instance method because the payload itself is the message. Call it on a filled-in
            /// object, such as new DeviceArrival { DeviceName = ... }.Post(this).
            /// </summary>
            public void Post(object sender)
            {
                NewsCorp.Instance.Post(sender, this);
            }

            /// <summary>
            /// Static, so listeners can subscribe before any payload of this type exists. The same
            /// pattern repeats in every nested message class below.
            /// </summary>
            public static void Subscribe(object subscriber, Action<DeviceArrival> action)
            {
                NewsCorp.Instance.Subscribe(subscriber, action);
            }

            public static void Unsubscribe(object subscriber)
            {
                NewsCorp.Instance.Unsubscribe<DeviceArrival>(subscriber);
            }
        }

        public class DeviceAdded
        {
            public Models.Device Device;

            public void Post(object sender)
            {
                NewsCorp.Instance.Post(sender, this);
            }

            public static void Subscribe(object subscriber, Action<DeviceAdded> action)
            {
                NewsCorp.Instance.Subscribe(subscriber, action);
            }

            public static void Unsubscribe(object subscriber)
            {
                NewsCorp.Instance.Unsubscribe<DeviceAdded>(subscriber);
            }
        }

        public class DeviceUpdated
        {
            public Models.Device Device;

            public void Post(object sender)
            {
                NewsCorp.Instance.Post(sender, this);
            }

            public static void Subscribe(object subscriber, Action<DeviceUpdated> action)
            {
                NewsCorp.Instance.Subscribe(subscriber, action);
            }

            public static void Unsubscribe(object subscriber)
            {
                NewsCorp.Instance.Unsubscribe<DeviceUpdated>(subscriber);
            }
        }

        /// <summary>
        /// Carries name, type, id and Bluetooth address of a device being removed, whereas
        /// DeviceRemoved below carries only the address. The two have different type names and so
        /// reach separate subscribers.
        /// </summary>
        public class DeviceRemoval
        {
            public string DeviceName;
            public int DeviceType;
            public string DeviceGuid;
            public string DeviceBluetoothAddress;

            public void Post(object sender)
            {
                NewsCorp.Instance.Post(sender, this);
            }

            public static void Subscribe(object subscriber, Action<DeviceRemoval> action)
            {
                NewsCorp.Instance.Subscribe(subscriber, action);
            }

            public static void Unsubscribe(object subscriber)
            {
                NewsCorp.Instance.Unsubscribe<DeviceRemoval>(subscriber);
            }
        }

        public class DeviceRemoved
        {
            public string DeviceBluetoothAddress;

            public void Post(object sender)
            {
                NewsCorp.Instance.Post(sender, this);
            }

            public static void Subscribe(object subscriber, Action<DeviceRemoved> action)
            {
                NewsCorp.Instance.Subscribe(subscriber, action);
            }

            public static void Unsubscribe(object subscriber)
            {
                NewsCorp.Instance.Unsubscribe<DeviceRemoved>(subscriber);
            }
        }

        /// <summary>
        /// Has no fields, so posting it is a bare signal: subscribers learn only that it happened.
        /// </summary>
        public class DeviceDetailsNavigation
        {
            public void Post(object sender)
            {
                NewsCorp.Instance.Post(sender, this);
            }

            public static void Subscribe(object subscriber, Action<DeviceDetailsNavigation> action)
            {
                NewsCorp.Instance.Subscribe(subscriber, action);
            }

            public static void Unsubscribe(object subscriber)
            {
                NewsCorp.Instance.Unsubscribe<DeviceDetailsNavigation>(subscriber);
            }
        }

        public class DeviceDecodedData
        {
            public string Data;
            public string Source;

            public void Post(object sender)
            {
                NewsCorp.Instance.Post(sender, this);
            }

            public static void Subscribe(object subscriber, Action<DeviceDecodedData> action)
            {
                NewsCorp.Instance.Subscribe(subscriber, action);
            }

            public static void Unsubscribe(object subscriber)
            {
                NewsCorp.Instance.Unsubscribe<DeviceDecodedData>(subscriber);
            }
        }

        public class DeviceManuallyAdded
        {
            public Models.Device Device;

            public void Post(object sender)
            {
                NewsCorp.Instance.Post(sender, this);
            }

            public static void Subscribe(object subscriber, Action<DeviceManuallyAdded> action)
            {
                NewsCorp.Instance.Subscribe(subscriber, action);
            }

            public static void Unsubscribe(object subscriber)
            {
                NewsCorp.Instance.Unsubscribe<DeviceManuallyAdded>(subscriber);
            }
        }

        /// <summary>
        /// Status is the only data carried, so subscribers get a true or false flag for pairing
        /// mode.
        /// </summary>
        public class PairingMode
        {
            public bool Status;
            public void Post(object sender)
            {
                NewsCorp.Instance.Post(sender, this);
            }

            public static void Subscribe(object subscriber, Action<PairingMode> action)
            {
                NewsCorp.Instance.Subscribe(subscriber, action);
            }

            public static void Unsubscribe(object subscriber)
            {
                NewsCorp.Instance.Unsubscribe<PairingMode>(subscriber);
            }
        }
    }
}
