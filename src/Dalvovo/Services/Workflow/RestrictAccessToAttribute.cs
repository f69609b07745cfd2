/*
 * Marker attribute for methods only, carrying no data; overrides do not inherit it.
 */
using System;

namespace Dalvovo.Services.Workflow
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal class RestrictAccessToAttribute : Attribute
    {

    }
}
