namespace PRIDETIX.Common.UI { }
