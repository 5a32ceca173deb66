/*
 * Data shapes for a company and its contracts; each contract pairs its own code and name with code
 * and name pairs for an allotment, a package and a rate.
 */
namespace NewCentralApiClient.Models
{
	public class CompanyBasicModel
	{
		public string Code { get; set; }

		public string Name { get; set; }
		
		public ContractBasicModel[] Contracts { get; set; }
	}

	public class ContractBasicModel
	{
		public string Code { get; set; }

		public string Name { get; set; }
		
		public string AllotmentCode { get; set; }
		
		public string AllotmentName { get; set; }
		
		public string PackageCode { get; set; }
		
		public string PackageName { get; set; }
		
		public string RateCode { get; set; }

		public string RateName { get; set; }
	}
}
