using System;

/// <summary>Base of the tests that run the game on the engine stand-in: a fresh engine for each test.</summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        StandIn.Engine.Reset();
    }

    public void Dispose()
    {
        StandIn.Engine.Reset();
    }
}
