#!/usr/bin/python3
"""Stand-in Modbus slave device, served by Debian's python3-pymodbus: 1000 holding registers and
1000 coils at addresses 0-999, all zero unless set with --hr or --co, that clients read and write.
It answers every station, or with --station only that one.

  modbus_device.py tcp 127.0.0.1 5020 [--station 1] [--hr 100=4660,22136] [--co 5=1,0,1]
  modbus_device.py rtu /path/to/pty [--baud 9600] [--station 1] [--hr ...] [--co ...]
"""
import argparse

from pymodbus.datastore import ModbusSequentialDataBlock, ModbusServerContext, ModbusSlaveContext
from pymodbus.server import StartSerialServer, StartTcpServer
from pymodbus.transaction import ModbusRtuFramer


def block(settings):
    values = [0] * 1000
    for setting in settings or []:
        address, numbers = setting.split("=")
        for offset, number in enumerate(numbers.split(",")):
            values[int(address) + offset] = int(number, 0)
    return ModbusSequentialDataBlock(0, values)


parser = argparse.ArgumentParser()
parser.add_argument("mode", choices=["tcp", "rtu"])
parser.add_argument("where", nargs="+", help="host and port, or the serial port")
parser.add_argument("--baud", type=int, default=9600)
parser.add_argument("--station", type=int, help="the one station (unit id) it answers")
parser.add_argument("--hr", action="append", help="ADDRESS=V1,V2,... holding registers")
parser.add_argument("--co", action="append", help="ADDRESS=1,0,... coils")
args = parser.parse_args()
device = ModbusSlaveContext(hr=block(args.hr), co=block(args.co), zero_mode=True)
if args.station is None:
    context = ModbusServerContext(slaves=device, single=True)
else:
    context = ModbusServerContext(slaves={args.station: device}, single=False)
if args.mode == "tcp":
    StartTcpServer(context=context, address=(args.where[0], int(args.where[1])))
else:
    StartSerialServer(context=context, framer=ModbusRtuFramer, port=args.where[0], baudrate=args.baud)
