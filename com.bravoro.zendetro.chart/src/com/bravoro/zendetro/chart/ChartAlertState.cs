using System.Windows.Forms;
using System.Drawing;


using com.bravoro.zendetro.util;
using com.bravoro.zendetro.chart.screen;

namespace com.bravoro.zendetro.chart
{	class ChartAlertState{	public ChartAlertCondition Condition;	public Rectangle TopRect = new Rectangle();	public Rectangle BottomRect = new Rectangle();	public Rectangle LeftRect = new Rectangle();	public Rectangle RightRect = new Rectangle();	public Rectangle CenterRect = new Rectangle();	public int SelectedIndex = -1; public ChartAlertState(){}}}
