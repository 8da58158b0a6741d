/*
 * Holds a template's type, title, description and two byte arrays (thumbnail and template) as a
 * protocol buffer message. The class is also marked for .NET binary serialization. Each property
 * reads and writes its own backing field. The text fields start as empty strings and the byte
 * arrays as null, matching their DefaultValue attributes. Fields that match no member are kept in
 * extensionObject through IExtensible.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using ProtoBuf;

namespace Pribedex.PrintableCal.Data
{
    [Serializable]
    [ProtoContract(Name = "TemplateData")]
    public class TemplateData : IExtensible
    {
        /// <summary>
        /// Field numbers 1 to 5 identify the values on the wire, so changing one stops data already
        /// stored from reading back into the same property.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = "Type", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Type
        {
            get { return _Type; }
            set => _Type = value;
        }

        [DefaultValue("")]
        [ProtoMember(2, IsRequired = false, Name = "Title", DataFormat = DataFormat.Default)]
        public string Title
        {
            get { return _Title; }
            set => _Title = value;
        }

        [DefaultValue("")]
        [ProtoMember(3, IsRequired = false, Name = "Description", DataFormat = DataFormat.Default)]
        public string Description
        {
            get { return _Description; }
            set => _Description = value;
        }

        [DefaultValue(null)]
        [ProtoMember(4, IsRequired = false, Name = "Thumbnail", DataFormat = DataFormat.Default)]
        public byte[] Thumbnail
        {
            get { return _Thumbnail; }
            set => _Thumbnail = value;
        }

        [ProtoMember(5, IsRequired = false, Name = "Template", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public byte[] Template
        {
            get { return _Template; }
            set => _Template = value;
        }

        #region IExtensible Members

        /// <summary>
        /// protobuf-net calls this to reach the store for fields it cannot map to a member;
        /// Extensible keeps that store in extensionObject and creates it only when createIfMissing
        /// is true.
        /// </summary>
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        private string _Type = "";
        private string _Title = "";
        private string _Description = "";
        private byte[] _Thumbnail;
        private byte[] _Template;
        private IExtension extensionObject;

        #endregion
    }
}
