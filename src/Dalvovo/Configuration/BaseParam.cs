using System.Xml.Serialization;
using UnityEngine;

namespace Dalvovo.Configuration
{
    public class BaseParam
    {
        [SerializeField]
        protected string _key;
        [SerializeField]
        protected string _value;

        public BaseParam() { }
        public BaseParam(string key, string value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        /// Get the key of the param that will use to get access to the configuration parameter.
        /// </summary>
        [XmlAttribute()]
        public virtual string Key
        {
            get { return _key; }
            set { _key = value; }
        }
        /// <summary>
        /// Gets or sets the value of the configuration parameter.
        /// </summary>
        [XmlAttribute()]
        public virtual string Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }

    [System.Serializable]
    public class Param : BaseParam
    {
        [SerializeField]
        protected string[] _values;

        public enum ParamAccesibleType
        {
            PUBLIC,
            PRIVATE
        }

        /// <summary>
        /// Identifier for specifying whether a parameter is accessible by only this machine or also by the master cloud.
        /// </summary>
        [SerializeField]
        public ParamAccesibleType ParamAccesible { get; set; } = ParamAccesibleType.PRIVATE;

        public Param() : base() { }
        public Param(string key, string value) : base(key, value) { }
        /// <summary>
        /// Only Values is set here, so Value reads Values[0] until a value is assigned.
        /// </summary>
        public Param(string key, string[] values)
        {
            Key = key;
            Values = values;
        }

        public Param(string key, string value, string[] values) : base(key, value)
        {
            Values = values;
        }

        public Param(string key, string value, ParamAccesibleType paramAccesibleType) : base(key, value)
        {
            ParamAccesible = paramAccesibleType;
        }

        /// <summary>
        /// When the single value is null or empty, the first element of Values is returned instead;
        /// null if neither holds anything.
        /// </summary>
        [XmlAttribute()]
        public override string Value
        {
            get
            {
                if (!string.IsNullOrEmpty(_value))
                    return _value;
                if (Values != null && Values.Length > 0)
                    return Values[0];
                return null;
            }
            set { _value = value; }
        }

        [XmlElement("value")]
        public string[] Values
        {
            get { return _values; }
            set { _values = value; }
        }
    }
}
