/*
 * Carries one terminal authentication key, tagged through RequestBodyParameterKey with arguments 0
 * and terminal_key.
 */
using GalmeRen.API.Attributes;

namespace GalmeRen.API.Models.Authentication
{
	public record TerminalAuthKeyRegisterRequestModel: RequestModelBase<TerminalAuthKeyRegisterRequestModel>
	{
        /// <summary>
        /// 端末認証キー
        /// </summary>
        [RequestBodyParameterKey(0, "terminal_key")]
		public string TerminalAuthKey { get; set; }
	}
}
