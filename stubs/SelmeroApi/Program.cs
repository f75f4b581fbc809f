/*
 * Entry point of the stand-in server that replaces the cloud API and the fiscal processor on a
 * developer machine, e.g. dotnet run --project stubs/SelmeroApi -- --urls http://127.0.0.1:5080
 * (the processor's PIN is 1234 unless --lpfr-pin says otherwise).
 */
await SelmeroApi.StubServer.Create(args).RunAsync();
