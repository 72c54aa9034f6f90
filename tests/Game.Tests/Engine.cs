using Xunit;

// The engine stand-in and the game keep static state: tests that run the game run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("engine")]
public class Engine
{
}
