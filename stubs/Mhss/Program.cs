// Stand-in for the service's server: run it with `dotnet run --project stubs/Mhss -- --urls http://127.0.0.1:8090`.
new Mhss.MhssServer().Build(args).Run();
