/*
 * Builds the principal for a service call from the caller's claims. Evaluate searches every claim
 * set for a user name and falls back to a SAML name identifier. It stores a CalvetroPrincipal
 * under the context's "Principal" and "Identities" properties. Without a name it returns false and
 * sets nothing.
 */
using System;
using System.IdentityModel.Claims;
using System.IdentityModel.Policy;
using System.IdentityModel.Tokens;

namespace IxleRen.Security.Types
{
    /// <summary>
    /// Makes the principal of a service call from the claims of the caller's issued (SAML) token:
    /// a CalvetroPrincipal for the user that the token names.
    /// </summary>
    public class SAMLClaimsAuthorizationPolicy : IAuthorizationPolicy
    {
        private readonly string fId = Guid.NewGuid().ToString();

        public string Id
        {
            get { return fId; }
        }

        public ClaimSet Issuer
        {
            get { return ClaimSet.System; }
        }

        public bool Evaluate(EvaluationContext evaluationContext, ref object state)
        {
            string userId = null;
            foreach (ClaimSet claimSet in evaluationContext.ClaimSets)
            {
                foreach (Claim claim in claimSet.FindClaims(ClaimTypes.Name, Rights.PossessProperty))
                {
                    // Each Name claim overwrites the one before, in this set and across all sets,
                    // so the last one found wins. A resource that is not a string resets userId to
                    // null.
                    userId = claim.Resource as string;
                }
                if (userId == null)
                {
                    // The name identifier is read only while no name is known. A SAML resource
                    // gives its Name; otherwise the resource must itself be a string.
                    foreach (Claim claim in claimSet.FindClaims(ClaimTypes.NameIdentifier, Rights.PossessProperty))
                    {
                        SamlNameIdentifierClaimResource nameIdentifier = claim.Resource as SamlNameIdentifierClaimResource;
                        userId = nameIdentifier != null ? nameIdentifier.Name : claim.Resource as string;
                    }
                }
            }
            if (userId == null)
            {
                return false;
            }

            CalvetroPrincipal principal = new CalvetroPrincipal(new CalvetroUserInfo(userId));
            evaluationContext.Properties["Principal"] = principal;
            evaluationContext.Properties["Identities"] = new System.Collections.Generic.List<System.Security.Principal.IIdentity> { principal.Identity };
            return true;
        }
    }
}
