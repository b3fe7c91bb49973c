/*
 * Terms and privacy contract: checking, accepting or rejecting, plus the raw JSON structure and
 * the decoded texts.
 */
using System;
using System.Threading.Tasks;

namespace FenlaRo.SDK.Contracts
{
	public interface ITermsService
    {
        Task<bool> Check();
        Task<Newtonsoft.Json.Linq.JObject> GetTermsAndPolicyStruct();
        Task<bool> Accept();
        Task<Boolean> Reject();
        Task<String> GetDecodedTermsConditions();
        Task<String> GetDecodedPrivacyPolicy();
    }
}
