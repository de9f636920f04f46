using System.Xml;
using PTLRuntime;
using PTLRuntime.Shared;
using Xunit;

namespace ProTrader.Tests.PTLRuntimeTests
{
    public class ProcessorTests
    {
        // A hand-written compiled module: Main() = Twice(MathPow(2, 3)) + offset, offset an input.
        const string Module = @"<module>
  <generalInfo><projectName>Calc</projectName><projectType>Indicator</projectType></generalInfo>
  <dataSegment>
    <dataItem address='Calc.offset' dataType='Double' value='1.5' />
    <dataItem address='Calc.result' dataType='Double' value='0' />
    <dataItem address='Calc.arr' dataType='Int' value='0' dims='3' />
  </dataSegment>
  <codeSegment codeSegmentName='Calc.Main'>
    <codeItem order='0' opCode='1' op1='2' type1='Double' />
    <codeItem order='1' opCode='1' op1='3' type1='Double' />
    <codeItem order='2' opCode='1545' op1='system.MathPow.Double.Double' op2='False' type2='Boolean' op3='2' type3='Int' />
    <codeItem order='3' opCode='1538' op1='Calc.Twice' op2='0' type2='Int' />
    <codeItem order='4' opCode='2' op1='Calc.offset' />
    <codeItem order='5' opCode='131' />
    <codeItem order='6' opCode='10' op1='Calc.result' />
    <codeItem order='7' opCode='2' op1='Calc.result' />
    <codeItem order='8' opCode='1539' op1='False' type1='Boolean' op2='0' type2='Int' />
  </codeSegment>
  <codeSegment codeSegmentName='Calc.Twice'>
    <codeItem order='0' opCode='3' op1='1' type1='Int' />
    <codeItem order='1' opCode='1' op1='2' type1='Double' />
    <codeItem order='2' opCode='139' />
    <codeItem order='3' opCode='1539' op1='False' type1='Boolean' op2='1' type2='Int' />
  </codeSegment>
  <codeSegment codeSegmentName='Calc.Bad'>
    <codeItem order='0' opCode='1281' op1='0' type1='BreakMode' op2='line 7' />
    <codeItem order='1' opCode='1' op1='5' type1='Int' />
    <codeItem order='2' opCode='5' op1='Calc.arr' op2='1' type2='Int' />
    <codeItem order='3' opCode='1539' op1='False' type1='Boolean' op2='0' type2='Int' />
  </codeSegment>
  <entryPoints>
    <entryPoint funcName='Main' segment='Calc.Main' offset='0' retValue='Double' />
    <entryPoint funcName='Bad' segment='Calc.Bad' offset='0' retValue='Int' />
  </entryPoints>
  <inputParams>
    <inputItem address='Calc.offset' comment='Offset' dataType='Double' orderNumber='0' min='0' max='10' inc='0.5' dec='1' />
  </inputParams>
  <runtimeOptions arraybase='0' />
</module>";

        static Processor Load()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Module);
            Processor proc = null;
            Assert.Equal(ProcessorCreationCodes.CreatedOK, Processor.CreateFromXml("Calc.xml", doc, ref proc));
            return proc;
        }

        [Fact]
        public void EntryPointComputesThroughSystemFunctionAndCall()
        {
            Processor proc = Load();
            Assert.Equal(17.5, proc.Invoke("Main"));
            proc.SetInputValue("Calc.offset", 2.5);
            Assert.Equal(18.5, proc.Invoke("Main"));
        }

        [Fact]
        public void ArrayIndexOutOfRangeIsReportedAtBreakPoint()
        {
            Processor proc = Load();
            proc.RuntimeMode = RuntimeMode.rmTestMode;
            string where = null, message = null;
            proc.Exception += delegate(Processor sender, string breakPoint, string excMessage, out bool stop)
            {
                where = breakPoint;
                message = excMessage;
                stop = true;
            };
            proc.Invoke("Bad");
            Assert.Equal("line 7", where);
            Assert.Contains("StackRangeError", message);
            Assert.Equal(RuntimeMode.rmStopMode, proc.RuntimeMode);
        }

        [Fact]
        public void FileWriteWritesItsValuesAsOneCsvLine()
        {
            // Csv() opens the file, writes "x" and 1.5 to it with FileWrite and closes it.
            string path = System.IO.Path.GetTempFileName();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(@"<module>
  <generalInfo><projectName>Csv</projectName><projectType>Indicator</projectType></generalInfo>
  <dataSegment>
    <dataItem address='Csv.h' dataType='Int' value='0' />
    <dataItem address='Csv.n' dataType='Int' value='0' />
  </dataSegment>
  <codeSegment codeSegmentName='Csv.Main'>
    <codeItem order='0' opCode='1' op1='" + path + @"' type1='String' />
    <codeItem order='1' opCode='1' op1='2' type1='Int' />
    <codeItem order='2' opCode='1545' op1='system.FileOpen.String.Int' op2='False' type2='Boolean' op3='2' type3='Int' />
    <codeItem order='3' opCode='10' op1='Csv.h' />
    <codeItem order='4' opCode='2' op1='Csv.h' />
    <codeItem order='5' opCode='1' op1='x' type1='String' />
    <codeItem order='6' opCode='1' op1='1.5' type1='Double' />
    <codeItem order='7' opCode='1545' op1='system.FileWrite.Int.OPEN_PARAMS' op2='False' type2='Boolean' op3='3' type3='Int' />
    <codeItem order='8' opCode='10' op1='Csv.n' />
    <codeItem order='9' opCode='2' op1='Csv.h' />
    <codeItem order='10' opCode='1545' op1='system.FileClose.Int' op2='False' type2='Boolean' op3='1' type3='Int' />
    <codeItem order='11' opCode='2' op1='Csv.n' />
    <codeItem order='12' opCode='1539' op1='False' type1='Boolean' op2='0' type2='Int' />
  </codeSegment>
  <entryPoints>
    <entryPoint funcName='Main' segment='Csv.Main' offset='0' retValue='Int' />
  </entryPoints>
  <runtimeOptions arraybase='0' />
</module>");
            Processor proc = null;
            Assert.Equal(ProcessorCreationCodes.CreatedOK, Processor.CreateFromXml("Csv.xml", doc, ref proc));
            try
            {
                proc.Invoke("Main");
                Assert.Equal("x;1.5\r\n", System.IO.File.ReadAllText(path));
            }
            finally { System.IO.File.Delete(path); }
        }
    }
}
