/*
 * Input mapper contract that is initialized from an input service or a Rewired system and then
 * runs a mapping check.
 */
using Dalvovo.Services;
using UnityEngine;

public interface IMapper
{
    void Initilize(IInputService inputServices);
    void Initilize(Dalvovo.Services.InputService.RewireInputSystem rewireInputSystem);
    void MapCheck();

}
