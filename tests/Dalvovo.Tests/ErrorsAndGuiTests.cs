/*
 * Drives the error and GUI paths of the program. Most tests start the application scene through
 * EngineTest, then raise an error or fire the static delegates on IProgressBarElement and
 * IPopUpElement. They advance frames with Engine and check the SimplePopUp or SimpleProgressBar
 * objects found in the scene. NewPopUp compares the pop-ups present before and after an action to
 * pick out the one it created. The last two tests use ErrorResolver on its own, without starting
 * anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalvovo.Services.Errors;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Dalvovo.Tests
{
    /// <summary>
    /// Errors raised through the application scope, pop-ups and progress bars shown by the GUI
    /// service the start builds, and the rules they rest on.
    /// </summary>
    public class ErrorsAndGuiTests : EngineTest
    {
        [Fact]
        public void Raise_error_shows_the_descriptors_pop_up_through_the_gui_service_and_none_for_a_hidden_one()
        {
            var application = StartApplication();
            var errors = application.Scope.Container.Resolve<IErrorHandler>();

            // Code 2.2 must bring up no pop-up, so its descriptor is expected to be one that is
            // not shown.
            errors.RaiseError(2, 2, "hidden");
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<SimplePopUp>());

            var popUp = NewPopUp(() => errors.RaiseError(2, 0, "ignored"));
            Assert.Equal("Error", popUp.title.text);
            // The text is the code as group.code, then the descriptor's two messages, one per
            // line; the caller's text "ignored" does not appear in it.
            Assert.Equal("2.0\nA scene plugin was not found\nScene orchestrator: plugin not found in the map", popUp.message.text);
        }

        [Fact]
        public void Show_progress_bar_shows_each_chunk_in_turn_and_goes_after_the_last()
        {
            StartApplication();

            IProgressBarElement.onShowProgressBar?.Invoke(new Queue<string>(new[] { "Scenery", "Services", "Vehicle" }));
            // The bar only exists after a frame has run, so it is looked for after RunFrame.
            Engine.RunFrame();
            var bar = UnityEngine.Object.FindObjectsOfType<SimpleProgressBar>().Single();
            Assert.Equal("Scenery", bar.chunk.text);
            // The maximum equals the number of chunks, here 3, and the value starts at 0.
            Assert.Equal(3, bar.progressBar.maxValue);
            Assert.Equal(0, bar.progressBar.value);
            Assert.Equal("00:00", bar.time.text);

            // Each finished process moves the bar on by one and shows the next chunk in the queue:
            // 0 to 1 "Services", then 1 to 2 "Vehicle".
            IProgressBarElement.onProcessFinished?.Invoke(0);
            Assert.Equal(("Services", 1f), (bar.chunk.text, bar.progressBar.value));
            IProgressBarElement.onProcessFinished?.Invoke(0);
            Assert.Equal(("Vehicle", 2f), (bar.chunk.text, bar.progressBar.value));

            IProgressBarElement.onProcessFinished?.Invoke(0);
            Engine.RunFrame();
            // Unity's == treats a destroyed object as null, which Assert.Null would not, so the
            // comparison is written with ==. The handler must also have been removed from the
            // delegate.
            Assert.True(bar == null);
            Assert.Null(IProgressBarElement.onProcessFinished);

            IProgressBarElement.onShowProgressBar?.Invoke(new Queue<string>(new[] { "Scenery" }));
            // Destroying the bar before its chunks finish must also remove its handler.
            UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectsOfType<SimpleProgressBar>().Single().gameObject);
            Engine.RunFrame();
            Assert.Null(IProgressBarElement.onProcessFinished);
        }

        [Fact]
        public void Error_manager_shows_the_pop_up_as_the_handler_does_and_writes_the_error_to_the_console()
        {
            StartApplication();
            var manager = new ErrorManager();
            manager.Initialize();

            var popUp = NewPopUp(() => manager.ShowPopupError(2, 0, "ignored"));
            Assert.Equal("Error", popUp.title.text);
            Assert.Equal("2.0\nA scene plugin was not found\nScene orchestrator: plugin not found in the map", popUp.message.text);

            // The console writer is swapped for a StringWriter and put back in finally, so a
            // throwing call cannot leave later tests writing into this one's buffer.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                manager.ThrowConsoleError(2, 3, "service down");
            }
            finally
            {
                Console.SetOut(console);
            }
            // The console line has the form "[Error] group.code message".
            Assert.Contains("[Error] 2.3 service down", output.ToString());
        }

        [Fact]
        public void Button_flags_show_their_buttons_and_clicks_call_the_given_callbacks()
        {
            StartApplication();
            var cases = new[]
            {
                (flag: BUTTON_FLAGS.NONE, accept: false, cancel: false),
                (flag: BUTTON_FLAGS.ACCEPT, accept: true, cancel: false),
                (flag: BUTTON_FLAGS.CANCEL, accept: true, cancel: true),
            };

            foreach (var (flag, accept, cancel) in cases)
            {
                int accepted = 0, cancelled = 0;
                var data = new PopUpData();
                data.Initialize("Title", "Message", flag, false, 0, () => accepted++, () => cancelled++);
                var popUp = NewPopUp(() => IPopUpElement.onShowPopUp?.Invoke(data));

                Assert.Equal((accept, cancel), (popUp.accept.activeSelf, popUp.cancel.activeSelf));
                // Both buttons are clicked in every case, so an expected count of zero means
                // clicking a hidden button calls nothing.
                popUp.accept.GetComponent<Button>().onClick.Invoke();
                popUp.cancel.GetComponent<Button>().onClick.Invoke();
                Assert.Equal((accept ? 1 : 0, cancel ? 1 : 0), (accepted, cancelled));
            }
        }

        [Fact]
        public void Without_callback_a_button_closes_the_pop_up_when_clicked_not_before()
        {
            StartApplication();
            var cases = new[]
            {
                (flag: BUTTON_FLAGS.ACCEPT, clickCancel: false),
                (flag: BUTTON_FLAGS.CANCEL, clickCancel: false),
                (flag: BUTTON_FLAGS.CANCEL, clickCancel: true),
            };

            foreach (var (flag, clickCancel) in cases)
            {
                var data = new PopUpData();
                // No callbacks are given, so clicking a button is expected to close the pop-up
                // itself.
                data.Initialize("Title", "Message", flag, false, 0);
                var popUp = NewPopUp(() => IPopUpElement.onShowPopUp?.Invoke(data));
                // Two frames pass with no click, to show the pop-up does not close on its own.
                Engine.RunFrames(2);
                Assert.True(popUp != null, $"{flag} pop-up closed before a click");

                (clickCancel ? popUp.cancel : popUp.accept).GetComponent<Button>().onClick.Invoke();
                // One frame is run after the click so that the destroy takes effect before the
                // check.
                Engine.RunFrame();
                Assert.True(popUp == null, $"{flag} pop-up still open after the click");
            }
        }

        [Fact]
        public void Auto_closing_pop_up_closes_after_its_seconds_of_game_time()
        {
            var application = StartApplication();
            var errors = application.Scope.Container.Resolve<IErrorHandler>();

            // 2_3 auto-closes after 3 s; a frame is 0.02 s of game time.
            var popUp = NewPopUp(() => errors.RaiseError(2, 3, "ignored"));
            // 145 frames at 0.02 s are 2.9 s, just short of the 3 s.
            Engine.RunFrames(145);
            Assert.True(popUp != null, "closed before 3 s");
            // Six more frames make 151, which is 3.02 s, just past the 3 s.
            Engine.RunFrames(6);
            Assert.True(popUp == null, "still open after 3 s");
        }

        [Fact]
        public void Return_message_entry_gives_a_copy_with_the_callers_text_and_leaves_the_cached_entry_unchanged()
        {
            var resolver = new ErrorResolver();

            var first = resolver.GetErrorDescriptor(2, 1, "first text");
            // The same code is asked for twice with different texts; the second answer must not
            // carry the first text, which shows the cached entry was not changed.
            var second = resolver.GetErrorDescriptor(2, 1, "second text");

            Assert.Equal("first text", first.ErrorMessage);
            Assert.Equal("second text", second.ErrorMessage);
            // GroupCode is compared as a number but ErrorCode as the string "1".
            Assert.Equal((2, "1", "Scene orchestrator: plugin not initialized", true, BUTTON_FLAGS.ACCEPT),
                         (second.GroupCode, second.ErrorCode, second.TechMessage, second.MustShow, second.buttonsType));
        }

        [Fact]
        public void Unknown_code_gives_a_shown_fallback_with_accept_and_auto_close_after_five_seconds()
        {
            var resolver = new ErrorResolver();

            // Code 9.4 has no entry, so the fallback descriptor is returned, with the caller's
            // text kept as ErrorMessage.
            var fallback = resolver.GetErrorDescriptor(9, 4, "caller text");

            Assert.Equal((9, "4", "caller text", "Error description not found in errors file"),
                         (fallback.GroupCode, fallback.ErrorCode, fallback.ErrorMessage, fallback.TechMessage));
            Assert.Equal((true, BUTTON_FLAGS.ACCEPT, true, 5f),
                         (fallback.MustShow, fallback.buttonsType, fallback.autoClose, fallback.closeAtTime));
        }

        /// <summary>
        /// The one pop-up that the action brings up.
        /// </summary>
        private static SimplePopUp NewPopUp(Action show)
        {
            var before = UnityEngine.Object.FindObjectsOfType<SimplePopUp>();
            show();
            // Except leaves only the pop-ups the action added; Single fails if it added none or
            // more than one.
            return UnityEngine.Object.FindObjectsOfType<SimplePopUp>().Except(before).Single();
        }
    }
}
