/*
 * Declares the fields a test runner works with: tester, enabled, the DebuggingStep in dStep, Step,
 * steps, the halted stacks, breakpoint, variables, the project module and the processor. Its
 * constructor stores the StartupController before it calls Initialize.
 */
namespace Testing
{
    internal partial class TestRunner
    {
        Bootstrap.StartupController tester;
        bool enabled;
        App.Designers.SimpleHandler net;
        PTLRuntime.Shared.DebuggingStep dStep;
        bool Step;
        int steps;
        System.Collections.ArrayList haltedStacks;
        int breakpoint;
        System.Collections.Hashtable variables;
        PTLCompilerServices.ProjectDescriptors.ProjectModule projectModule;
        PTLRuntime.Processor processor;

        /// <summary>
        /// Initialize is called last, after the tester field has been set.
        /// </summary>
        internal TestRunner(Bootstrap.StartupController tester)
        {
            this.tester = tester;
            Initialize();
        }
    }
}
