// Mono's test host crashes now and then when tests run side by side (native drawing and font code); run them one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
