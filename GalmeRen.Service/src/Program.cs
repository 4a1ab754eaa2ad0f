/*
 * Redirects logging to the service output path before anything else runs, then hosts Worker as a
 * Windows service.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using GalmeRen.Service;

// ログ出力先をサービス用に切り替える
LogSingleton.Instance.ChangeOutputPath(isService: true);

// Windowsサービスとして汎用ホストを構築し、Workerを常駐させる
var builder = Host.CreateApplicationBuilder(args);
builder.Services.AddWindowsService(options => options.ServiceName = CoreConstFactory.Const.SERVICE_NAME);
builder.Services.AddHostedService<Worker>();

var host = builder.Build();
// Run blocks until the host shuts down.
host.Run();
