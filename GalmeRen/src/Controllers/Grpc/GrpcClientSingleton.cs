/*
 * Supplies the shared gRPC client for the backup service and rebuilds its channel when the port in
 * the gRPC settings file changes. Each access to Instance compares the file's last update time
 * with the one last applied, and reloads the port only when they differ. If the file is missing or
 * cannot be deserialized, the default port is written to it and used. Setting UsePort rebuilds the
 * channel and client only when the value actually changes.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Core.Models;
using Grpc.Core;
using GalmeRen.Exceptions;

namespace GalmeRen.Controllers.Grpc
{
	public class GrpcClientSingleton
	{
		private static GrpcClientSingleton _thiz = null;
		private Channel _channel;
		private AutoBackupCommander.AutoBackupCommanderClient _client;
		public AutoBackupCommander.AutoBackupCommanderClient Client
		{
			get => _client;
		}
		/// <summary>
		/// Starts at the default DateTime, so the first access always reads the file.
		/// </summary>
		private DateTime lastUpdateTime;

		public int UsePort
		{
			get
			{
				return _usePort;
			}
			private set
			{
				if (_usePort != value)
				{
					_usePort = value;
					// Only a changed port rebuilds the channel, so rereading an unchanged port
					// keeps the current client.
					_Initialize();
				}
			}

		}
		private int _usePort = 0;


		private GrpcClientSingleton()
		{
			// Builds a first client on port 0 before any setting has been read.
			_Initialize();
		}

		private async void _Initialize()
		{
			// Connects to the configured IP without transport security.
			_channel = new Channel($"{CoreConstFactory.Const.GRPC_CLIENT_IP}", _usePort, ChannelCredentials.Insecure);
			_client = new AutoBackupCommander.AutoBackupCommanderClient(_channel);
		}

		public static GrpcClientSingleton Instance
		{
			get
			{
				// Created lazily, without a lock.
				if (_thiz == null)
				{
					_thiz = new GrpcClientSingleton();
				}

				var settingRepos = SettingFileRepositoryFactory.CreateGrpcSettingModelRepository();
				var updateTime = settingRepos.GetDefaultFileLastUpdateDateTime();
				if (_thiz.lastUpdateTime == updateTime)
				{
					return _thiz;
				}


				GrpcSettingModel model = new GrpcSettingModel();
				try
				{
					try
					{
						model.Copy(settingRepos.LoadDefault());
						_thiz.UsePort = model.Port;
						// Recorded only after a successful load, so a failed load is retried on
						// the next access.
						_thiz.lastUpdateTime = updateTime;
					}
					catch (FileNotExistException ex)
					{
						LogSingleton.Instance.Error(ex);
						model = new GrpcSettingModel()
						{
							Port = CoreConstFactory.Const.GRPC_PORT
						};
						// A missing or unreadable file is replaced with the default port, which is
						// applied at once; the rewritten file changes the update time, so the next
						// access reads it again.
						settingRepos.SaveDefault(model);
						_thiz.UsePort = model.Port;
					}
					catch (MessagePack.MessagePackSerializationException ex)
					{
						LogSingleton.Instance.Error(ex);
						model = new GrpcSettingModel()
						{
							Port = CoreConstFactory.Const.GRPC_PORT
						};
						settingRepos.SaveDefault(model);
						_thiz.UsePort = model.Port;
					}
					catch (Exception)
					{
						throw;
					}
				}
				catch (Exception ex)
				{
					// Any other failure is logged and rethrown to the caller.
					LogSingleton.Instance.Error(ex);
					throw;
				}

				return _thiz;

			}
		}
	}
}
