using System;
using System.Collections;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using Torlafen.Common.UI.WPF;

namespace Torlafen.Installer.Application.ViewModel
{
	/// <summary>
	/// The static IP settings a user types, each parsed into an IPv4 address. A setting that is
	/// empty or not an IPv4 address has an error and leaves its address null.
	/// </summary>
	public class StaticIpInput : ViewModelBase, INotifyDataErrorInfo
	{
		private string _gatewayIpSetting;
		private string _ipAddressSetting;
		private string _subnetMaskSetting;
		public DictionaryDataErrorProvider<InputErrors> ErrorProvider { get; } = new DictionaryDataErrorProvider<InputErrors>();

		public StaticIpInput()
		{
			// Starts empty, so a new input has errors until every setting is filled in.
			this.IpAddressSetting = "";
			this.SubnetMaskSetting = "";
			this.GatewayIpSetting = "";
		}

		public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged
		{
			add
			{
				this.ErrorProvider.ErrorsChanged += value;
			}
			remove
			{
				this.ErrorProvider.ErrorsChanged -= value;
			}
		}

		public IPAddress GatewayIp { get; private set; }

		public IPAddress IpAddress { get; private set; }

		public IPAddress SubnetMask { get; private set; }

		public string GatewayIpSetting
		{
			get
			{
				return _gatewayIpSetting;
			}
			set
			{
				_gatewayIpSetting = value;
				this.GatewayIp = this.ParseSetting(nameof(GatewayIpSetting), value);
				base.OnPropertyChanged(nameof(GatewayIpSetting));
				base.OnPropertyChanged(nameof(GatewayIp));
			}
		}

		public string IpAddressSetting
		{
			get
			{
				return _ipAddressSetting;
			}
			set
			{
				_ipAddressSetting = value;
				this.IpAddress = this.ParseSetting(nameof(IpAddressSetting), value);
				base.OnPropertyChanged(nameof(IpAddressSetting));
				base.OnPropertyChanged(nameof(IpAddress));
			}
		}

		public string SubnetMaskSetting
		{
			get
			{
				return _subnetMaskSetting;
			}
			set
			{
				_subnetMaskSetting = value;
				this.SubnetMask = this.ParseSetting(nameof(SubnetMaskSetting), value);
				base.OnPropertyChanged(nameof(SubnetMaskSetting));
				base.OnPropertyChanged(nameof(SubnetMask));
			}
		}

		public bool HasErrors
		{
			get
			{
				return this.ErrorProvider.HasErrors;
			}
		}

		public IEnumerable GetErrors(string propertyName)
		{
			return this.ErrorProvider.GetErrors(propertyName);
		}

		private IPAddress ParseSetting(string propertyName, string setting)
		{
			this.ErrorProvider.ClearErrors(propertyName);
			// Four dotted parts are required, since IPAddress.Parse also takes shorter forms such
			// as "10.1".
			if (IPAddress.TryParse(setting, out IPAddress address) && address.AddressFamily == AddressFamily.InterNetwork && setting.Split('.').Length == 4)
			{
				return address;
			}
			this.ErrorProvider.AddError(propertyName, InputErrors.InvalidAddress);
			return null;
		}
	}
}
