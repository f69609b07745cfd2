/*
 * Concrete BaseInput with no additions, so it can be added as a component.
 */
using Rewired;
using Dalvovo.Utils;
using UnityEngine;
using VContainer;

namespace Dalvovo.Services.Vehicle
{
    public class ConfigurableInput : BaseInput
    {

    }
}
