/*
 * Holds one error entry as read from the XML errors file, where each property maps to an attribute
 * and the technical text is a child element. XmlSerializer builds entries through the
 * parameterless constructor and the setters. The other two constructors build entries in code, and
 * the longer one chains to the shorter one and adds the pop-up display settings. Both of those
 * constructors reset HiddenError to false.
 */
using System.Xml.Serialization;

namespace Dalvovo.Services.Errors
{
  public class ErrorDescriptor
  {
    /// <summary>
    /// XmlSerializer needs this constructor to create an instance before it fills the properties
    /// from attributes.
    /// </summary>
    public ErrorDescriptor() { }

    public ErrorDescriptor(int groupCode,
                           string errorCode,
                           string errorMessage,
                           string techMessage,
                           bool mustLog,
                           bool mustInterrupExecution)
    {
      this.GroupCode = groupCode;
      this.ErrorCode = errorCode;
      this.ErrorMessage = errorMessage;
      this.TechMessage = techMessage;
      this.MustLog = mustLog;
      this.MustInterrupExecution = mustInterrupExecution;

      this.HiddenError = false;
    }

    /// <summary>
    /// ErrorResolver uses this constructor to copy a stored entry with a substituted message and to
    /// build its fallback for unknown codes.
    /// </summary>
    public ErrorDescriptor(int groupCode,
                           string errorCode,
                           string errorMessage,
                           string techMessage,
                           bool mustLog,
                           bool mustInterrupExecution,
                           bool mustShow,
                           bool autoClose,
                           BUTTON_FLAGS buttonsType,
                           float closeAtTime) : this(groupCode, errorCode,
                                                     errorMessage, techMessage,
                                                     mustLog, mustInterrupExecution)
    {
      this.MustShow = mustShow;
      this.autoClose = autoClose;
      this.buttonsType = buttonsType;
      this.closeAtTime = closeAtTime;

      this.HiddenError = false;
    }

    [XmlAttribute("group")]
    public int GroupCode { get; set; }

    /// <summary>
    /// Unlike GroupCode, this is a string, so ErrorResolver's lookup key is built from the int
    /// group and this text.
    /// </summary>
    [XmlAttribute("error")]
    public string ErrorCode { get; set; }

    [XmlAttribute("message")]
    public string ErrorMessage { get; set; }

    [XmlElement("technical")]
    public string TechMessage { get; set; }

    [XmlAttribute("log")]
    public bool MustLog { get; set; }

    [XmlAttribute("interrupt")]
    public bool MustInterrupExecution { get; set; }

    [XmlAttribute("show")]
    public bool MustShow { get; set; }

    [XmlAttribute("auto_close")]
    public bool autoClose { get; set; }

    [XmlAttribute("button_type")]
    public BUTTON_FLAGS buttonsType { get; set; }

    /// <summary>
    /// This value is passed to the pop-up together with autoClose, and ErrorResolver's fallback
    /// sets it to 5.
    /// </summary>
    [XmlAttribute("time")]
    public float closeAtTime { get; set; }

    [XmlAttribute("hidden")]
    public bool HiddenError { get; set; }
  }
}
