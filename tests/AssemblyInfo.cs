// Windows Forms under Mono wants one thread.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
