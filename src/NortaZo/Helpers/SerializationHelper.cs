/*
 * Turns objects into byte arrays and back with BinaryFormatter; the resulting blobs are stored in
 * VehicleModel's barricades, items and turretsMag fields. Reading goes through a binder that
 * resolves only the listed save types and throws SerializationException for any other type name;
 * writing uses no binder. Each call works on its own new memory stream.
 */
using NortaZo.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace NortaZo.Helpers
{
    public class SerializationHelper
    {
        public static T ByteArrayToObject<T>(byte[] byteArray)
        {
            var memoryStream = new MemoryStream();
            var formatter = new BinaryFormatter { Binder = new AllowedTypesBinder() };
            // The bytes are copied in and the stream is rewound to position 0 so Deserialize reads
            // from the start; a null array throws at byteArray.Length before any deserializing.
            memoryStream.Write(byteArray, 0, byteArray.Length);
            memoryStream.Position = 0;
            return (T)formatter.Deserialize(memoryStream);
        }

        public static byte[] ObjectToByteArray(object Object)
        {
            var memoryStream = new MemoryStream();
            var formatter = new BinaryFormatter();
            formatter.Serialize(memoryStream, Object);
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Types are matched on full type name only; the assemblyName argument is ignored.
        /// </summary>
        private sealed class AllowedTypesBinder : SerializationBinder
        {
            /// <summary>
            /// Covers the three list shapes that CommandV reads back, their element classes, and
            /// the matching array forms.
            /// </summary>
            private static readonly Type[] AllowedTypes =
            {
                typeof(List<VehicleBarricade>),
                typeof(List<VehicleItem>),
                typeof(List<byte[]>),
                typeof(VehicleBarricade),
                typeof(VehicleItem),
                typeof(VehicleBarricade[]),
                typeof(VehicleItem[]),
                typeof(byte[]),
                typeof(byte[][])
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (var type in AllowedTypes)
                {
                    if (type.FullName == typeName)
                        return type;
                }

                throw new SerializationException("Tipo no permitido: " + typeName);
            }
        }
    }
}
