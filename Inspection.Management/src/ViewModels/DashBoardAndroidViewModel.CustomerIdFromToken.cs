/*
 * Reads a JWT without validating its signature and returns the value of its CustomerId claim, or
 * an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Inspection.Management.ViewModels.Base;
using System.Security.Claims;
using System.IdentityModel.Tokens.Jwt;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardAndroidViewModel : BaseViewModel
    {
        public string GetCustomerIdFromToken(string omniToken)
        {
            string sCustomerId = "";
            var handler = new JwtSecurityTokenHandler();
            var jsonToken = handler.ReadToken(omniToken);
            var tokenS = jsonToken as JwtSecurityToken;
            IEnumerable<Claim> clms = tokenS.Claims;

            // Claim types are compared in lower case, so "customerid" also matches; when several
            // claims match, the last one's value is kept.
            foreach (var clm in clms.Where(x => (x.Type.ToLower() == "CustomerId".ToLower())))
            {
                sCustomerId = clm.Value;
            }

            return sCustomerId;
        }

    }
}
