/*
 * Tests that a started simulation builds a ready, network-spawned vehicle whose root, physics body
 * and graphics are nested, placed at a fixed point and turned to a fixed heading, with throttle,
 * brakes and steering inside it. Other tests drive the body through joystick axes over counted
 * frames, check that the throttle blocks by holder and reads whole values, and check that a black
 * list makes interior lookups throw. Each test calls StartSimulation first and then finds the
 * vehicle in the scene, so every check depends on the scene that call leaves.
 */
using System;
using Dalvovo.Services.Vehicle;
using Host;
using Unity.Netcode;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Dalvovo.Tests
{
    public class VehicleTests : EngineTest
    {
        [Fact]
        public void Vehicle_service_assembles_the_visual_vehicle_at_the_zone_point_for_class_A()
        {
            StartSimulation();

            var vehicle = Object.FindObjectOfType<ConfigurableVehicle>();
            Assert.True(vehicle.IsReady());
            Assert.True(vehicle.GetComponent<NetworkObject>().IsSpawned);
            // The nesting runs root, then physics body, then graphics, so moving the physics body
            // carries the graphics with it.
            Assert.Same(vehicle.transform, vehicle.Physics.transform.parent);
            Assert.Same(vehicle.Physics.transform, vehicle.Graphics.transform.parent);
            // The expected spawn point is (10, 0, 20) with a yaw of 90 degrees, checked to three
            // decimal places on the next line.
            Assert.Equal(new Vector3(10, 0, 20), vehicle.Physics.transform.position);
            Assert.Equal(90f, vehicle.Physics.transform.eulerAngles.y, 3);
            Assert.IsType<ThrottleComponent>(vehicle.GetInteriorComponent<IVehicleThrottle>());
            Assert.IsType<BrakesComponent>(vehicle.GetInteriorComponent<IBrakes>());
            Assert.IsType<SteeringWheelComponent>(vehicle.GetInteriorComponent<ISteeringWheel>());

            // The same vehicle assets build a second vehicle.
            IVehicle second = null;
            // Create hands the vehicle to a callback, and the assert right after it needs that
            // callback to run before Create returns.
            Object.FindObjectOfType<SimulationLifetimeScope>().Container.Resolve<VehicleFactory>().Create(UserVehicles.Visual, built => second = built);
            Assert.NotNull(second);
            Assert.Equal(2, Object.FindObjectsOfType<ConfigurableVehicle>().Length);
        }

        [Fact]
        public void Wheel_input_accelerates_turns_brakes_into_reverse_and_handbrake_stops()
        {
            var wheel = StartSimulation().Joystick;
            var body = Object.FindObjectOfType<VehiclePhysics>().transform;
            var start = body.position;

            wheel.SetAxis(RewiredActions.Throttle, 1f);
            // A yaw of 90 makes forward point along +x, so full throttle must move x by more than
            // 1 while z stays put.
            Engine.RunFrames(50);
            Assert.True(body.position.x - start.x > 1f);
            Assert.Equal(start.z, body.position.z, 3);

            wheel.SetAxis(RewiredActions.SteeringWheel, 1f);
            Engine.RunFrames(50);
            // Steering right from the starting 90 degrees must push the yaw past 100.
            Assert.True(body.eulerAngles.y > 100f);

            wheel.SetAxis(RewiredActions.Throttle, 0f);
            wheel.SetAxis(RewiredActions.SteeringWheel, 0f);
            wheel.SetAxis(RewiredActions.Brake, 1f);
            var heading = body.eulerAngles.y;
            // In 150 frames of full brake the car stops and then reverses. The next 10 frames must
            // move it against body.forward, which gives a negative dot product, and its heading
            // must stay the same because steering is back at 0.
            Engine.RunFrames(150);
            var reversing = body.position;
            Engine.RunFrames(10);
            Assert.True(Vector3.Dot(body.position - reversing, body.forward) < 0f);
            Assert.Equal(heading, body.eulerAngles.y, 3);

            wheel.SetAxis(RewiredActions.Brake, 0f);
            wheel.SetAxis(RewiredActions.HandBrake, 1f);
            Engine.RunFrames(50);
            var stopped = body.position;
            Engine.RunFrames(10);
            // With the handbrake held, the position must not change at all over 10 frames.
            Assert.Equal(stopped, body.position);

            // The input modules run only when the vehicle drives them.
            Object.FindObjectOfType<ConfigurableVehicle>().enabled = false;
            wheel.SetAxis(RewiredActions.Throttle, 1f);
            Engine.RunFrames(1);
            // With ConfigurableVehicle disabled, full throttle input must leave the physics
            // ThrottleValue at 0.
            Assert.Equal(0f, body.GetComponent<VehiclePhysics>().ThrottleValue);
        }

        [Fact]
        public void Throttle_blocks_by_holder_and_reads_whole_values()
        {
            var wheel = StartSimulation().Joystick;
            var vehicle = Object.FindObjectOfType<ConfigurableVehicle>();
            var throttle = vehicle.GetInteriorComponent<IVehicleThrottle>();
            var holder = new object();

            throttle.SetInput(0.8f);
            // GetThrotle returns whole numbers, so 0.8 reads as 0 and only 1 reads as 1.
            Assert.Equal(0, throttle.GetThrotle());
            throttle.SetInput(1f);
            Assert.Equal(1, throttle.GetThrotle());

            throttle.Block(holder);
            // The same holder blocks twice, but the one Unblock below clears it, so repeat blocks
            // by one holder count only once.
            throttle.Block(holder);
            wheel.SetAxis(RewiredActions.Throttle, 1f);
            Engine.RunFrames(1);
            Assert.True(throttle.IsBlocked);
            Assert.Equal(0f, vehicle.Physics.ThrottleValue);
            throttle.Unblock(holder);
            // It takes one more frame after unblocking for the held axis to reach ThrottleValue.
            Engine.RunFrames(1);
            Assert.False(throttle.IsBlocked);
            Assert.Equal(1f, vehicle.Physics.ThrottleValue);

            throttle.Block(holder);
            throttle.Block(new object());
            // ForceUnblock clears the blocks of both holders in one call.
            throttle.ForceUnblock();
            Assert.False(throttle.IsBlocked);
        }

        [Fact]
        public void Black_list_refuses_listed_interfaces_and_class_types()
        {
            StartSimulation();
            var vehicle = Object.FindObjectOfType<ConfigurableVehicle>();
            Assert.NotNull(vehicle.GetInteriorComponent<IBrakes>());

            var blackList = vehicle.gameObject.AddComponent<BlackList>();
            Scenes.Set(vehicle, "blackList", blackList);
            // An empty black list still lets IBrakes resolve.
            Assert.NotNull(vehicle.GetInteriorComponent<IBrakes>());
            Scenes.Set(blackList, "blackList", new[] { typeof(IBrakes) });

            Assert.Throws<ArgumentNullException>(() => vehicle.GetInteriorComponent<IBrakes>());
            // Once IBrakes is listed, both a listed interface and a concrete class type throw
            // ArgumentNullException, while the unlisted IVehicleThrottle still resolves through
            // TryGetInteriorComponent.
            Assert.Throws<ArgumentNullException>(() => vehicle.GetInteriorComponent<ThrottleComponent>());
            Assert.True(vehicle.TryGetInteriorComponent<IVehicleThrottle>(out _));
        }
    }
}
