namespace PRIDETIX.Common.Security { }
