/*
 * Loads every error descriptor once, at construction, from an XML file under the Unity data path
 * into a dictionary keyed by group and error. For a known key, a lookup returns the stored entry.
 * If that entry's message is the {returnMessage} placeholder, it returns a copy carrying the
 * caller's message instead. An unknown key yields a fallback descriptor that is shown, logged and
 * auto-closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace Dalvovo.Services.Errors
{
  public class ErrorResolver
  {
    private const string ERROR_ROOT_NODE_NAME = "ErrorDescriptions";
    private readonly Dictionary<string, ErrorDescriptor> errors;

    public ErrorResolver()
    {
      errors = Load(GetErrorDataPath());
    }

    private Dictionary<string, ErrorDescriptor> Load(string path)
    {
      // Construction throws if the file is missing.
      var fs = new FileStream(path, FileMode.Open);
      var serializer = new XmlSerializer(typeof(ErrorDescriptor[]), new XmlRootAttribute { ElementName = ERROR_ROOT_NODE_NAME });
      var errorData = (ErrorDescriptor[])serializer.Deserialize(fs);
      // Keys join the group and the error with an underscore, so group 3 with error "12" gives
      // "3_12". ToDictionary throws on duplicate pairs.
      var output = errorData.ToDictionary((item) => { return item.GroupCode.ToString() + "_" + item.ErrorCode; }, (item) => { return item; });
      fs.Close();
      return output;
    }

    public ErrorDescriptor GetErrorDescriptor(int group, int error, string exceptionMessage)
    {
      string key =  group.ToString() + "_" + error.ToString();
      return GetErrorDescriptor(key, exceptionMessage);
    }

       
    public ErrorDescriptor GetErrorDescriptor(string key, string exceptionMessage)
    {
      if(errors.ContainsKey(key))
      {
        var descriptor = errors[key];
        // A copy is returned so the shared stored entry keeps its placeholder for later callers.
        // HiddenError is copied explicitly because the constructor resets it.
        if(descriptor.ErrorMessage.Equals("{returnMessage}"))
        {
          return new ErrorDescriptor(descriptor.GroupCode, descriptor.ErrorCode,
                                     exceptionMessage, descriptor.TechMessage, descriptor.MustLog, descriptor.MustInterrupExecution,
                                     descriptor.MustShow, descriptor.autoClose, descriptor.buttonsType, descriptor.closeAtTime)
          { HiddenError = descriptor.HiddenError };
        }
        return descriptor;
      } 

      // The key is split back into its parts, so "4_9" gives group 4 and error "9". int.Parse
      // throws if the first part is not numeric.
      string[] splittedKey = key.Split("_");
      return new ErrorDescriptor(int.Parse(splittedKey[0]), splittedKey[1], 
                                 exceptionMessage, "Error description not found in errors file", true, false,true, true, 
                                  BUTTON_FLAGS.ACCEPT, 5);
    }

    public string GetErrorDataPath()
    {
      string path = string.Empty;
      try
      {
        // This points at configuration/errors/error_codes.xml in the Unity data folder. If the
        // catch runs, the returned path stays empty.
        path = Application.dataPath + "/configuration/errors/error_codes.xml";

      }
      catch (ArgumentException argex)
      {
        UnityEngine.Debug.LogError(argex.Message);
      }

      return path;
    }
  }
}
