namespace LordeFen.Infrastructure.Business.RuleValidation
{
    /// <summary>
    /// The input of the examination rules: the employee's target group and the test values of one row.
    /// </summary>
    public class MedicalRequestValidation
    {
        public string TargetGroup { get; set; }
        public List<TestParameterValidation> TestParameters { get; set; }
    }

    public class TestParameterValidation
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
