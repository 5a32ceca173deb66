/*
 * Loads guaranty records for the current channel type and then runs the inherited channel loading;
 * two subclasses keep that step but swap the PMS load for a cloud or HTML5 loader.
 */
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
  public class GuarantiesGetDataByChannelType : GuarantiesGetData
  {
    public GuarantiesGetDataByChannelType()
    {
    }
    public override void LoadChannelData()
    {
      // Set before the base call, so any use of guarantiesList there sees the filtered list.
      guarantiesList = GenericChannelGuaranty.GetAllByChannelType(ChannelType);
      base.LoadChannelData();
    }
  }
  
  public class GuarantiesGetDataByChannelTypeCloud : GuarantiesGetDataByChannelType
  {
    public GuarantiesGetDataByChannelTypeCloud()
    {
    }

    public override void LoadPMSData()
    {
      // Replaces the inherited PMS load; the base version is not called.
      LoadCloudData();
    }

  }

  public class GuarantiesGetDataByChannelTypeHTML5 : GuarantiesGetDataByChannelType
  {
    public GuarantiesGetDataByChannelTypeHTML5()
    {
    }

    public override void LoadPMSData()
    {
      LoadHTML5Data();
    }

  }

}
