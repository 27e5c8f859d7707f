MelvoVik.Server.SmsServer.Build(args).Run();
