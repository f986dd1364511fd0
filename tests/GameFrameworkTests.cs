/*
 * Builds a GameStateService with three LoggingStates, A, B and C, that write to one shared log. It
 * then pushes, replaces, changes and pops them by name and compares the calls logged. xUnit builds
 * a new test object for each test, so each test starts with an empty stack. Take returns the
 * entries since its last call and clears the log, so each assertion sees only the calls from the
 * step before. The last test uses a second service whose bottom state pops the top one during
 * update.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameFramework;
using Xunit;

// The rules of the game state stack (GameStateService, which GameApplication's state methods pass
// through to), driven with small states that log what is done to them.
public class GameFrameworkTests
{
    class LoggingState : GameState
    {
        readonly List<string> log;
        public LoggingState(string name, List<string> log) : base(name) { this.log = log; }
        public override void begin() { log.Add(name + ".begin"); }
        public override void end() { log.Add(name + ".end"); }
        public override void suspend() { log.Add(name + ".suspend"); }
        public override void resume() { log.Add(name + ".resume"); }
        /// <summary>
        /// Updates are logged even while suspended, and isPlaying marks them, which shows that
        /// states below the top are updated too.
        /// </summary>
        public override void update() { log.Add(name + ".update" + (isPlaying ? "" : " suspended")); }
    }

    readonly List<string> log = new List<string>();
    readonly GameStateService states = new GameStateService();

    public GameFrameworkTests()
    {
        foreach (string name in new[] { "A", "B", "C" })
            states.addState(new LoggingState(name, log));
    }

    /// <summary>
    /// Returns null when the stack is empty.
    /// </summary>
    string Current() { GameState state = states.getCurrentState(); return state == null ? null : state.name; }

    List<string> Take() { List<string> done = new List<string>(log); log.Clear(); return done; }

    [Fact]
    public void PushSuspendsTheTopAndPopResumesTheOneBelow()
    {
        states.pushState("A");
        states.pushState("B");
        Assert.Equal(new[] { "A.begin", "A.suspend", "B.begin" }, Take());
        Assert.Equal("B", Current());
        Assert.True(states.getState("B").isPlaying);
        Assert.False(states.getState("A").isPlaying);

        states.popState();
        Assert.Equal(new[] { "B.end", "A.resume" }, Take());
        Assert.Equal("A", Current());
        Assert.True(states.getState("A").isPlaying);
        Assert.False(states.getState("B").isPlaying);

        states.popState();
        Assert.Equal(new[] { "A.end" }, Take());
        Assert.Null(Current());
    }

    [Fact]
    public void PushAndPopLastPopsTheTopThenPushes()
    {
        states.pushState("A");
        states.pushState("B");
        Take();

        // Works as pop then push. B ends, A resumes and is suspended again, then C begins, which
        // leaves A under C.
        states.replaceState("C");
        Assert.Equal(new[] { "B.end", "A.resume", "A.suspend", "C.begin" }, Take());
        Assert.Equal("C", Current());

        states.popState();
        Assert.Equal(new[] { "C.end", "A.resume" }, Take());
    }

    [Fact]
    public void ChangeEndsEveryStateTopFirstAndBeginsTheNamedOne()
    {
        states.pushState("A");
        states.pushState("B");
        Take();

        // Ends the states from the top down before beginning C, so C is left alone on the stack.
        states.changeState("C");
        Assert.Equal(new[] { "B.end", "A.end", "C.begin" }, Take());
        Assert.Same(states.getState("C"), states.getCurrentState());

        states.popState();
        Assert.Equal(new[] { "C.end" }, Take());
        Assert.Null(Current());
    }

    [Fact]
    public void AnUnknownNameLogsAnErrorAndChangesNothing()
    {
        states.pushState("A");
        states.pushState("B");
        Take();

        // Errors are caught by swapping Console.Error, and the finally block puts it back even if
        // a call throws.
        TextWriter stderr = Console.Error;
        StringWriter errors = new StringWriter();
        Console.SetError(errors);
        try
        {
            states.pushState("Nowhere");
            states.replaceState("Nowhere");
            states.changeState("Nowhere");
        }
        finally
        {
            Console.SetError(stderr);
        }

        Assert.Empty(Take());
        Assert.Equal("B", Current());
        Assert.Null(states.getState("Nowhere"));
        // Three pieces of "Nowhere" in the captured text mean one error per call.
        Assert.Equal(3, errors.ToString().Split("Nowhere").Length - 1);

        states.popState();
        // The stack is still A under B, as it was before the unknown names.
        Assert.Equal(new[] { "B.end", "A.resume" }, Take());
    }

    [Fact]
    public void EveryStateOnTheStackIsUpdatedBottomFirst()
    {
        states.pushState("A");
        states.pushState("B");
        Take();

        states.update();
        Assert.Equal(new[] { "A.update suspended", "B.update" }, Take());

        // A state that an update below takes off the stack is not updated in that frame.
        GameStateService popping = new GameStateService();
        List<string> order = new List<string>();
        popping.addState(new PoppingState("X", popping, order));
        popping.addState(new PoppingState("Y", popping, order));
        popping.pushState("X");
        popping.pushState("Y");
        // X sits below Y and is updated first. It pops Y, so Y is not updated in this frame.
        popping.update();
        Assert.Equal(new[] { "X" }, order);
    }

    class PoppingState : GameState
    {
        readonly GameStateService service;
        readonly List<string> order;
        public PoppingState(string name, GameStateService service, List<string> order) : base(name) { this.service = service; this.order = order; }
        /// <summary>
        /// Only X pops, so Y's own update never changes the stack.
        /// </summary>
        public override void update() { order.Add(name); if (name == "X") service.popState(); }
    }
}
