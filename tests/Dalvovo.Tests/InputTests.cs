/*
 * Each test builds the application scope, resolves its IInputService as a RewireInputSystem, and
 * drives a simulated joystick through engine frames. The tests check the polling queries and the
 * axis, pressed and released subscriptions, which are dispatched as frames run. They also check
 * the per-action bookkeeping that GetEventsInfo reports. Every test calls StartInput, so each one
 * begins from a freshly started application with no earlier subscriptions.
 */
using System;
using System.Linq;
using Dalvovo.Services;
using Dalvovo.Services.InputService;
using Host;
using Rewired;
using UnityEngine;
using Xunit;

namespace Dalvovo.Tests
{
    /// <summary>
    /// The input service as the application scope builds it, and the rules of InputEventSystem behind
    /// its subscriptions.
    /// </summary>
    public class InputTests : EngineTest
    {
        /// <summary>
        /// The horn's button action id. GetActionButtons must return exactly this id, and
        /// GetEventsInfo prints it as Action:5.
        /// </summary>
        private const int Horn = 5;

        private static (ApplicationScene, RewireInputSystem) StartInput()
        {
            var application = StartApplication();
            // The cast makes the test fail at once if the scope registers any other IInputService
            // implementation.
            var input = (RewireInputSystem)application.Scope.Container.Resolve<IInputService>();
            return (application, input);
        }

        [Fact]
        public void Joystick_reaches_player0_callbacks_and_queries_other_player_disabled()
        {
            var (application, input) = StartInput();
            // The wheel given to System as well, so it reads 0 only because its maps are disabled.
            ReInput.players.GetPlayer("System").controllers.AddController(application.Joystick, false);

            // Assert.Equal on arrays compares in order, so the axis actions must come back in
            // exactly this sequence.
            Assert.Equal(new[] { RewiredActions.Brake, RewiredActions.Throttle, RewiredActions.SteeringWheel, RewiredActions.HandBrake }, input.GetActionAxis());
            Assert.Equal(new[] { Horn }, input.GetActionButtons());

            // Looking the id up by name must give the same id as the RewiredActions constant. The
            // axis set below therefore moves the action under test.
            int throttle = input.GetActionId("Throttle");
            Assert.Equal(RewiredActions.Throttle, throttle);
            InputEventData? axisEvent = null;
            // Only the most recent event is kept, so the checks below see the last dispatch of the
            // frame.
            input.SubscribeAxis(e => axisEvent = e, throttle);
            int pressed = 0, released = 0;
            input.SubscribeButtonPressed(e => pressed++, Horn);
            input.SubscribeButtonReleased(e => released++, Horn);

            application.Joystick.SetAxis(throttle, 0.5f);
            // The axis value is only picked up once a frame runs, so the callback and GetAxis are
            // checked after it.
            Engine.RunFrame();

            Assert.NotNull(axisEvent);
            Assert.Equal("Throttle", axisEvent.Value.GetActionName());
            Assert.Equal(0.5f, axisEvent.Value.GetAxis());
            Assert.Equal(0.5f, input.GetAxis(throttle));
            Assert.Equal(0f, ReInput.players.GetPlayer("System").GetAxis(throttle));

            // Horn: down and the pressed callback on the frame of the press only; the timed press once held.
            application.Joystick.SetButton(Horn, true);
            Engine.RunFrame();
            Assert.True(input.GetButtonDown(Horn));
            // On the frame of the press, the 0.05 s timed press is still false. Five frames later
            // it is true, so the held time counted over those frames reaches the threshold.
            Assert.False(input.GetButtonTimedPress(Horn, 0.05f));
            Assert.Equal((1, 0), (pressed, released));

            Engine.RunFrames(5);
            // GetButtonDown is true on the press frame only, and the pressed callback is not
            // repeated while the button is held.
            Assert.False(input.GetButtonDown(Horn));
            Assert.True(input.GetButtonTimedPress(Horn, 0.05f));
            Assert.Equal((1, 0), (pressed, released));

            application.Joystick.SetButton(Horn, false);
            Engine.RunFrames(2);
            // The released callback fires once after the button goes up, and it is not repeated on
            // the second frame.
            Assert.Equal((1, 1), (pressed, released));
        }

        [Fact]
        public void One_delegate_per_action_removed_with_the_last_callback()
        {
            var (_, input) = StartInput();
            int throttle = RewiredActions.Throttle;
            int a = 0, b = 0, c = 0;
            Action<InputEventData> first = e => a++;
            Action<InputEventData> second = e => b++;

            // Two callbacks, one delegate: each callback once per frame.
            input.SubscribeAxis(first, throttle);
            input.SubscribeAxis(second, throttle);
            Engine.RunFrame();
            Assert.Equal((1, 1), (a, b));

            input.UnsubscribeAxis(first, throttle);
            Engine.RunFrame();
            // After the first callback is removed, only the second keeps counting.
            Assert.Equal((1, 2), (a, b));

            input.UnsubscribeAxis(second, throttle);
            Engine.RunFrame();
            Assert.Equal((1, 2), (a, b));
            // Lines starting with a tab are per-action entries. None may remain once the last
            // callback is gone, which shows that the action's entry was dropped.
            Assert.DoesNotContain(input.GetEventsInfo(), line => line.StartsWith("\t"));

            // Subscribing again adds one delegate; a delegate left behind would call it twice.
            input.SubscribeAxis(e => c++, throttle);
            Engine.RunFrame();
            Assert.Equal(1, c);
        }

        [Fact]
        public void Callback_unsubscribing_during_dispatch_does_not_break_the_loop()
        {
            var (_, input) = StartInput();
            int throttle = RewiredActions.Throttle;
            int a = 0, b = 0;
            Action<InputEventData> leaving = null;
            leaving = e =>
            {
                a++;
                // The callback removes itself while the throttle callbacks are being dispatched.
                input.UnsubscribeAxis(leaving, throttle);
            };
            input.SubscribeAxis(leaving, throttle);
            input.SubscribeAxis(e => b++, throttle);

            Engine.RunFrame();
            // The second callback still runs in the same frame, so the removal did not cut the
            // loop short.
            Assert.Equal((1, 1), (a, b));

            Engine.RunFrame();
            // On the next frame only the second callback runs; the first one stayed removed.
            Assert.Equal((1, 2), (a, b));
        }

        [Fact]
        public void Get_events_info_header_per_kind_and_line_per_action()
        {
            var (_, input) = StartInput();
            Action<InputEventData> first = e => { };
            Action<InputEventData> second = e => { };
            input.SubscribeAxis(first, RewiredActions.Throttle);
            input.SubscribeAxis(second, RewiredActions.Throttle);
            input.SubscribeAxis(first, RewiredActions.Brake);
            input.SubscribeButtonPressed(first, Horn);
            input.SubscribeButtonReleased(first, Horn);
            input.SubscribeButtonReleased(second, Horn);

            var info = input.GetEventsInfo();

            // Seven lines: three kind headers, two axis actions (Throttle and Brake), and one
            // action each under pressed and released.
            Assert.Equal(7, info.Length);
            Assert.Equal("Axis events:", info[0]);
            // The order of the actions within a kind is not fixed.
            Assert.Equal(new[] { "\tAction:1=>1 events", "\tAction:2=>2 events" }, info.Skip(1).Take(2).OrderBy(l => l, StringComparer.Ordinal));
            // Throttle has two axis callbacks and Brake has one, so the counts give Throttle id 2
            // and Brake id 1. The horn has one pressed callback and two released ones.
            Assert.Equal(new[] { "Button Pressed events:", "\tAction:5=>1 events", "Button Released events:", "\tAction:5=>2 events" }, info.Skip(3));
        }
    }
}
