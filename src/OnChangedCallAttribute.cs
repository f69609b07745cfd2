using UnityEngine;

/// <summary>
/// The method name is only stored here, and this class does not check that such a method exists.
/// </summary>
public class OnChangedCallAttribute: PropertyAttribute
{
    // Properties must be only assigned from a default and can't be changed in the code
    public string MethodName { get; }

    // Constructor requires a method that doesn't take any argument and doesnt return a value. 
    public OnChangedCallAttribute(string methodNameNoArguments) {
        MethodName = methodNameNoArguments;
    }
}
