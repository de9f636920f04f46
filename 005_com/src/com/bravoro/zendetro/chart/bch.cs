using System.Windows.Forms;
using System.Drawing;


using PTLDatafeedRuntime.ChartUpdateArgs;
using com.bravoro.pluginloader;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controller;
using com.bravoro.zendetro.shared;
using IZ.WebFileIO;
using com.bravoro.zendetro.chart.screen;
using PTLDatafeedRuntime;

namespace com.bravoro.zendetro.chart
{	class ChartAlertState{	public ChartAlertCondition Condition;	public Rectangle TopRect = new Rectangle();	public Rectangle BottomRect = new Rectangle();	public Rectangle LeftRect = new Rectangle();	public Rectangle RightRect = new Rectangle();	public Rectangle CenterRect = new Rectangle();	public int SelectedIndex = -1; public ChartAlertState(){}}}
