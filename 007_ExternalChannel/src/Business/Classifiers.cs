/*
 * Holds classifier entries as a tree: each has a code, description, type, update time and
 * commercial information, with child entries in Data; the complex form adds a separate Details
 * list.
 */
using System;
using System.Collections.Generic;
using ExternalChannel.Data;
using SynXisProfileMessages.Models;

namespace ExternalChannel.Business
{
  public class ClassifiersData
  {
    #region Properties

    public string Code { get; set; }
    public string Description { get; set; }

    public List<ClassifiersData> Data
    {
      get { return _data; }
      set { _data = value; }
    }

    public EClassifiersType Type { get; set; }

    public DateTime LastDateUpdate { get; set; }

    public ResponseEntityComercialInformation ComercialInformation { get; set; }

    #endregion

    #region Fields

    /// <summary>
    /// Starts empty so children can be added without a null check, though the setter may still
    /// replace it with null.
    /// </summary>
    protected List<ClassifiersData> _data = new List<ClassifiersData>();

    #endregion
  }

  public class ComplexClassifiersData : ClassifiersData
  {
    #region Properties

    public List<ClassifiersData> Details
    {
      get { return _details; }
      set { _details = value; }
    }

    #endregion

    #region Fields

    protected List<ClassifiersData> _details = new List<ClassifiersData>();

    #endregion
  }
}
