namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.TestParameterMasterOther
{
    // The activity kind these pages hand to the audit log as a number; its id is not in the repository.
    public enum AuditActivityType { Update = -1 }
}
