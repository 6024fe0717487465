# 0 到 9 中偶数之和, 遇到 7 停止
total = 0

def is_even(n):
    return n % 2 == 0

def add(a, b):
    s = a + b
    return s

for i in range(10):
    if i == 7:
        break
    elif is_even(i):
        total = add(total, i)
    else:
        continue
while total > 10 and not total == 12:
    total = total - 1
